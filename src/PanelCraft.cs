/*
 * Shows stats for the player's craft map, held in slot 0 of GameData.PlayerData.StageConfig, and
 * links to the editor and the win-path viewer. Refresh runs on each enable and resets the labels
 * through Clear. It then fills them, or shows the disabled result button when there is no map.
 */
using System;
using Assets.zScripts;
using I2.Loc;
using LineDatabase.Model;
using LineWebApi.PG;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

public class PanelCraft : MonoBehaviour
{
    public Text DesChallenger;
    public Text DesPassed;
    public GameObject BtnEditor;
    public GameObject BtnResult;
    public GameObject BtnResultOff;
    public GameObject ObjTip;

    private void Awake()
    {
        EventTriggerListener.Get(BtnEditor).onClick = GoEditor;
        EventTriggerListener.Get(BtnResult).onClick = GoResult;
    }

    private void Clear()
    {
        DesChallenger.text = 0 + "";
        DesPassed.text = 0 + "";
        ObjTip.SetActive(false);
        BtnResultOff.SetActive(false);
        BtnResult.SetActive(true);
    }

    private void GoResult(GameObject obj)
    {
        var stageCraft = GameData.PlayerData.StageConfig[0];
        // A map needs at least 10 win-path entries before its result can be shown.
        if (stageCraft == null || stageCraft.WinPath.Count < 10)
        {
            return;
        }
        // Viewing the result clears the map's new-result flag and hides its tip marker.
        stageCraft.NewTips = false;
        WinPathView.Instance.Open();
        WinPathView.Instance.RefreshMyStage(stageCraft);
        WinPathView.Instance.ShowPath(0);
        ObjTip.SetActive(false);
    }


    public void OnEnable()
    {
        Refresh();
    }

    public void Refresh()
    {
        Clear();
        var stageCraft = GameData.PlayerData.StageConfig[0];
        if (stageCraft == null)
        {
            BtnResultOff.SetActive(true);
            BtnResult.SetActive(false);
            return;
        }
        BtnResultOff.SetActive(false);
        BtnResult.SetActive(true);

        ObjTip.SetActive(stageCraft.NewTips);
        // The divisor is at least 1, so a map with no challengers shows 0% instead of dividing by
        // zero. For example, 3 passed out of 8 gives 37.5, truncated to "37%".
        var challenger = Mathf.Max(stageCraft.CountChallenger, 1);
        var percent = ((float) stageCraft.CountPassed/challenger)*100;

        DesPassed.text = (int) percent + "%";
        DesChallenger.text = stageCraft.CountChallenger + "";
    }


    private void GoEditor(GameObject obj)
    {
        // Selects map slot 0 before showing the editor.
        ViewManager.Instance.EditorView.CurEditorMap = 0;
        ViewManager.Instance.EditorView.Show(true);
        AudioController.Play("OpenPanel");
        MapSelectView.Instance.Show(false);
        MainView.Instance.gameObject.SetActive(false);
        
    }
}
