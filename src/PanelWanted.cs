/*
 * Manages the player's bounty map, slot 1 of GameData.PlayerData.StageConfig. It shows the map's
 * reward, challenger and pass counts, and lets the player pick a diamond amount on a slider and
 * start the bounty. It also lets the player claim the reward, open the editor or view win paths.
 * Refresh rebuilds every label and button from the map's WantedState on each enable and after each
 * successful web call. Clear first resets everything to its default.
 */
using System;
using Assets.zScripts;
using LineDatabase.Model;
using LineWebApi.PG;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

public class PanelWanted : MonoBehaviour
{
    public Text DesManCount;
    public Text DesIncome;
    public Text DesWantedMoney;
    public Text DesMyDes;
    public Text DesMyDefaultDes;
    public Text DesID;
    public Text DesPassed;
    public GameObject BtnEditor;
    public GameObject BtnResult;
    public GameObject BtnGoWanted;
    public GameObject BtnWaitGetReward;
    public GameObject ObjWanting;
    public GameObject ObjTip;
    public GameObject BtnTip;
    public GameObject BtnResultOff;
    public GameObject BtnEditorOff;
    public GameObject PanelTip;
    public GameObject BtnClosePanelTip;
    /// <summary>
    /// The diamond amount picked on the slider; OnValueChange sets it and GoWanted sends it.
    /// </summary>
    public int ShowValue;
    public InputField InputField;

    private void Awake()
    {
        EventTriggerListener.Get(BtnEditor).onClick = GoEditor;
        EventTriggerListener.Get(BtnResult).onClick = GoResult;
        EventTriggerListener.Get(BtnGoWanted).onClick = GoWanted;
        EventTriggerListener.Get(BtnTip).onClick = GoTip;
        EventTriggerListener.Get(BtnClosePanelTip).onClick = GoClosePanelTip;
        EventTriggerListener.Get(BtnWaitGetReward).onClick = GoGetReward;

        PanelTip.SetActive(false);
        InputField.onEndEdit.AddListener(OnEndEdit);
        // Slider changes go to OnValueChange, which maps the position to ShowValue.
        Slider.onValueChanged.AddListener(OnValueChange);
    }

    private void GoGetReward(GameObject obj)
    {
        LoadingView.Instance.Show(true);
        // On success, the main view and this panel are refreshed after the loader is hidden. On
        // failure, the error is logged and the loader hidden, and the panel stays as it was.
        WebApiManager.StopRewardMap(res =>
        {
            Debug.Log("领取成功");
            AudioController.Play("购买东西");
            TipsView.Instance.ShowFloatText("奖励已领取");
            LoadingView.Instance.Show(false);
            MainView.Instance.RefreshView();
            Refresh();
        }, (e) =>
        {
            Debug.LogError("领取奖金池出错:" + e.Msg);

            LoadingView.Instance.Show(false);
        });
    }

    private void GoClosePanelTip(GameObject obj)
    {
        AudioController.Play("Tapbutton");
        PanelTip.SetActive(false);
    }

    private void GoTip(GameObject obj)
    {
        AudioController.Play("Tapbutton");
       PanelTip.SetActive(true);
    }

    public Slider Slider;

    private void GoResult(GameObject obj)
    {
        var stageWanted = GameData.PlayerData.StageConfig[1];
        // Uses the same 10-entry win-path minimum as the craft panel, but shows win path 1 instead
        // of 0.
        if (stageWanted == null ||stageWanted.WinPath.Count < 10)
        {
            Debug.Log("请先创建一张地图 GoResult");
            AudioController.Play("Warning");
            return;
        }
        stageWanted.NewTips = false;	

        WinPathView.Instance.Open();
        WinPathView.Instance.RefreshWantedStage(stageWanted);
        WinPathView.Instance.ShowPath(1);

        ObjTip.SetActive(false);
    }

    private void OnEndEdit(string text)
    {
    }

    private void Clear()
    {
        DesManCount.text = 0 + "";
        DesIncome.text = 0 + "";
        // 50 matches slider step 0, so the label and the slider agree after a reset.
        DesWantedMoney.text = 50 + "";
        ObjTip.SetActive(false);
        Slider.value = 0;
        DesPassed.text = 0 + "";
        DesID.text =  string.Empty;
        BtnEditorOff.SetActive(false);
        BtnResultOff.SetActive(false);
        ObjWanting.SetActive(false);
        BtnWaitGetReward.SetActive(false);

        BtnEditor.SetActive(true);
        BtnGoWanted.SetActive(true);
        BtnResult.SetActive(true);
    }

    private void OnEnable()
    {
        Refresh();
    }
    public void Refresh()
    {
        Clear();

        var config = GameData.PlayerData.StageConfig[1];
        // With no map, the editor button keeps its Clear default and only the result button is
        // swapped for its disabled version.
        if (config == null)
        {
            BtnResultOff.SetActive(true);
            BtnResult.SetActive(false);
            return;
        }

        // The editor button is disabled by default and re-enabled only in the UnWanted case. A
        // bounty that is in progress, waiting or finished cannot be edited.
        BtnEditorOff.SetActive(true);
        BtnEditor.SetActive(false);
        switch (config.State)
        {
            case WantedState.UnWanted:
                BtnEditorOff.SetActive(false);
                BtnEditor.SetActive(true);
                break;
            case WantedState.WantedInProcess:
                ObjWanting.SetActive(true);
                BtnGoWanted.SetActive(false);
                BtnWaitGetReward.SetActive(false);
                break;
            case WantedState.WantedWaiting:
                BtnWaitGetReward.SetActive(true);
                BtnGoWanted.SetActive(false);
                ObjWanting.SetActive(false);
                break;
            // Finished is shown the same way as waiting: the claim button replaces the start
            // button.
            case WantedState.WantedFinish:
                BtnWaitGetReward.SetActive(true);
                BtnGoWanted.SetActive(false);
                ObjWanting.SetActive(false);
                break;
        }

        BtnResultOff.SetActive(false);
        BtnResult.SetActive(true);

        DesIncome.text = config.CurrentReward + "";
        DesManCount.text = config.CountChallenger + "";
        DesPassed.text = config.CountPassed + "";
        DesID.text = config.ID + "";
        DesMyDefaultDes.text = config.MyWantedStr;

        // Reverses OnValueChange by turning the stored amount back into a slider step. An amount
        // not listed here leaves the slider at 0 from Clear.
        switch (config.MyWantedDiamond)
        {
            case 50:
                Slider.value = 0;
                break;
            case 100:
                Slider.value = 1;
                break;
            case 200:
                Slider.value = 2;
                break;
            case 300:
                Slider.value = 3;
                break;
            case 400:
                Slider.value = 4;
                break;
            case 500:
                Slider.value = 5;
                break;
        }
        ObjTip.SetActive(config.NewTips);
        // Setting Slider.value raises onValueChanged only when the value changes. This call keeps
        // the amount label correct when the step stays the same.
        OnValueChange(Slider.value);
    }
    private void OnValueChange(float value)
    {
        // The value is truncated to a step, so 2.7 becomes 2 and shows 200. A step outside 0 to 5
        // keeps the default of 50.
        var step = (int) value;
        ShowValue = 50;
        switch (step)
        {
            case 0:
                ShowValue = 50;
                break;
            case 1:
                ShowValue = 100;
                break;
            case 2:
                ShowValue = 200;
                break;
            case 3:
                ShowValue = 300;
                break;
            case 4:
                ShowValue = 400;
                break;
            case 5:
                ShowValue = 500;
                break;
        }
        DesWantedMoney.text = ShowValue + "";
    }

    private void GoWanted(GameObject obj)
    {
        var stageWanted = GameData.PlayerData.StageConfig[1];
        if (stageWanted == null ||stageWanted.WinPath.Count < 10)
        {
            Debug.Log("请先创建一张地图 GoWanted");
            TipsView.Instance.ShowFloatText("请先创建一张地图");
            AudioController.Play("Warning");
            return;
        }


        // The amount and the description are read when the button is pressed, not from the stored
        // map.
        var diamond = ShowValue;
        var des = InputField.text;

        WebApiManager.StartRewardMap(des, diamond, stageWanted, success =>
        {
            Debug.Log("开始悬赏");
            MainView.Instance.RefreshView();
            Refresh();
        }, error =>
        {
            // Every failure shows the same float text, whatever the error. The server's message
            // goes only to the log.
            TipsView.Instance.ShowFloatText("钻石不足");
            Debug.LogError(error.Msg);
        });
    }

    private void GoEditor(GameObject obj)
    {
        // Selects map slot 1 before opening the editor, then hides the map select and main views.
        ViewManager.Instance.EditorView.CurEditorMap = 1;
        ViewManager.Instance.EditorView.Show(true);
        AudioController.Play("OpenPanel");
        MapSelectView.Instance.Show(false);
        MainView.Instance.gameObject.SetActive(false);
    }
}
