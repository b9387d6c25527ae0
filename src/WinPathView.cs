using System.Linq;
using Assets.zScripts;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Results of the player's own maps: the map's tiles and the paths other players passed it by.
/// </summary>
public class WinPathView : MonoBehaviour
{
    public static WinPathView Instance;

    public GameObject MyPanel;
    public GameObject BtnClose;
    public Transform GridItem;
    public Text DesPaths;

    private readonly StageConfig[] _configs = new StageConfig[2];

    private void Awake()
    {
        Instance = this;
        EventTriggerListener.Get(BtnClose).onClick = OnClickClose;
    }

    public void Open()
    {
        AudioController.Play("OpenPanel");
        gameObject.SetActive(true);
        PanelAniMgr.OpenPanel(MyPanel);
    }

    /// <summary>
    /// The craft map, shown by ShowPath(0).
    /// </summary>
    public void RefreshMyStage(StageConfig config)
    {
        _configs[0] = config;
    }

    /// <summary>
    /// The bounty map, shown by ShowPath(1).
    /// </summary>
    public void RefreshWantedStage(StageConfig config)
    {
        _configs[1] = config;
    }

    public void ShowPath(int index)
    {
        var config = _configs[index];
        var items = GridItem.GetComponentsInChildren<WinPathItem>();
        for (int i = 0; i < items.Length; i++)
        {
            SymbolType type;
            items[i].Refresh(config.BlankInfo.TryGetValue(i, out type) ? type : SymbolType.None);
        }
        var paths = config.OtherWinPath;
        var lines = paths.Select((path, i) => (i + 1) + ": " + string.Join(",", path.Select(p => p.ToString()).ToArray()));
        DesPaths.text = paths.Count + "\n" + string.Join("\n", lines.ToArray());
    }

    private void OnClickClose(GameObject obj)
    {
        AudioController.Play("TapClose");
        PanelAniMgr.ClosePanel(MyPanel, () =>
        {
            gameObject.SetActive(false);
        });
    }
}
