/*
 * Shows the player's craft score, rank and rank badge, and hides itself to return to the main
 * view. Awake sets the static Instance, wires the back and tip buttons and refreshes. OnEnable
 * refreshes again, so each reopening reloads from GameData.PlayerData.
 */
using System.Collections.Generic;
using Assets.zScripts;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class MapSelectView : MonoBehaviour
{
    /// <summary>
    /// The list is static and shared by every instance. Readonly only fixes the list reference, so
    /// Awake can still overwrite element 0.
    /// </summary>
    public static readonly List<int> LockMapCount = new List<int>()
    {
        0,
        40,
        50,
        60,
        80
    };
    
    public static MapSelectView Instance;
    public PanelWanted PanelWanted;
    public PanelCraft PanelCraft;
    public GameObject BtnBack;
    public GameObject BtnTip;
    public Image Image;
    public Localize Localize;
    public Text DesRankCraft;
    public Text DesScoreCraft;

    private void Awake()
    {
        Instance = this;
        // Reads MainView.Instance, so MainView's Awake must already have run.
        LockMapCount[0] = MainView.Instance.LimitStage;
        EventTriggerListener.Get(BtnBack).onClick = Close;
        EventTriggerListener.Get(BtnTip).onClick = OpenPanelRanked;
        Refresh();
    }

    private void OpenPanelRanked(GameObject obj)
    {
        SeasonView.Instance.Open();
    }

    public void OnEnable()
    {
        Refresh();
    }

    public void Refresh()
    {
        // Awake can run before player data exists; in that case the early return leaves the labels
        // as they are.
        if(GameData.PlayerData == null)
            return;
        
        var playerDataScoreCraft = GameData.PlayerData.ScoreCraft;
        var playerDataRankCraft = GameData.PlayerData.RankCraft;

        DesScoreCraft.text = playerDataScoreCraft + "";
        DesRankCraft.text = playerDataRankCraft + "";
        
        ResManager.Instance.SetDuanWei(Image, playerDataScoreCraft);
        var duanWeiName = ResManager.Instance.GetDuanWeiName(playerDataScoreCraft);
        Localize.SetTerm(duanWeiName);
    }

    private void Close(GameObject obj)
    {
        gameObject.SetActive(false);
        MainView.Instance.gameObject.SetActive(true);
        AudioController.Play("TapClose");
    }

    private void Start()
    {

    }

    public void Show(bool b)
    {
        gameObject.SetActive(b);
    }

}
