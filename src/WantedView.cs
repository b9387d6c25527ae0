/*
 * The wanted-map panel. Refresh asks the server for random reward maps and spreads them over the
 * WantedItem slots. Play-by-id reads a map id from the input field and, after the same stage check
 * as each item, starts that map. Open and Close play the panel animation, and the object is
 * deactivated only after the close animation ends.
 */
using System;
using System.Collections.Generic;
using LineDatabase.Model;
using LineWebApi.PG;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class WantedView : MonoBehaviour
{
    public static WantedView Instance;

    public GameObject MyPanel;

    public GameObject BtnClose;

    public GameObject BtnRefresh;

    public GameObject BtnIdGo;

    public InputField InputField;

    public List<WantedItem> Items;

    private void Awake()
    {
        Instance = this;
        // Buttons are wired through EventTriggerListener, and each one replaces its handler
        // instead of adding to it.
        EventTriggerListener.Get(BtnClose).onClick = Close;
        EventTriggerListener.Get(BtnRefresh).onClick = OnClickRefresh;
        EventTriggerListener.Get(BtnIdGo).onClick = InputIdGo;
        InputField.onEndEdit.AddListener(OnEndEdit);
    }

    /// <summary>
    /// Only players whose MaxStage is above LimitStage may play; an equal value is also blocked.
    /// Empty input, or input that is not a whole number, does nothing.
    /// </summary>
    private void InputIdGo(GameObject obj)
    {
        AudioController.Play("Tapbutton");
        int maxStage = GameData.PlayerData.MaxStage;
        var limit = MainView.Instance.LimitStage;
        if (maxStage <= limit)
        {
            TipsView.Instance.ShowFloatStage(limit);
            return;
        }

        string strId = InputField.text;
        if (string.IsNullOrEmpty(strId))
        {
            return;
        }

        int mapId;
        if (!int.TryParse(strId, out mapId))
        {
            return;
        }
        LoadingView.Instance.Show(true);
        WebApiManager.PlayRewardMap(mapId, (respone) =>
            {
                GameData.GameModel = Assets.zScripts.GameModel.Wanted;
                LoadingView.Instance.Show(false);
                Debug.Log("拿到随机地图");
                AudioController.StopMusic(3);
                // The panel is hidden at once, before the fade begins. The success path then
                // matches WantedItem.Go from this point on.
                base.gameObject.SetActive(false);
                ScreenFadeMgr.Instance.FadeIn(0.7f, () =>
                {
                    gameObject.SetActive(false);
                    MainView.Instance.gameObject.SetActive(false);
                    GameView.Instance.ClearAni();
                    StageManager.Instance.LoadMap(respone.ResponeData.ToLocalModel(), Assets.zScripts.TableType.Table4X4);
                    GameView.Instance.Refresh();
                    StageManager.Instance.StartTimeCounter();
                    ScreenFadeMgr.Instance.FadeOut(0.6f, GridManager.Instance.GoGridAni);
                    ViewManager.Instance.GameView.Show(true);
                });
            }, (e) =>
            {
                Debug.LogError("输入地图ID出错:" + e.Msg);
                // Only these two server messages give a floating tip. Any other error is only
                // logged, though the loading view is hidden either way.
                if (e.Msg == "钻石不足")
                {
                    TipsView.Instance.ShowFloatText("钻石不足");
                }

                if (e.Msg == "地图已经玩过，不可重复玩")
                {
                    TipsView.Instance.ShowFloatText("地图已经玩过");
                }
                LoadingView.Instance.Show(false);
            });
        return;
    }

    private void OnEndEdit(string text)
    {

    }

    private void OnClickRefresh(GameObject obj)
    {
        AudioController.Play("Tapbutton");
        LoadingView.Instance.Show(true);
        WebApiManager.GetRandomRewardMaps((maps) =>
        {
            LoadingView.Instance.Show(false);
            // The maps list goes straight to Refresh, which reads its Count.
            Refresh(maps);
        }, (e) =>
        {
            LoadingView.Instance.Show(false);
            Debug.LogError("获取随机悬赏地图出错:" + e.Msg);
        });
    }

    public void Open()
    {
        AudioController.Play("OpenPanel");
        // The object is activated before the open animation, so the panel is visible while it
        // animates.
        gameObject.SetActive(true);
        PanelAniMgr.OpenPanel(MyPanel, null);
    }

    public void Close(GameObject obj)
    {
        AudioController.Play("TapClose");
        PanelAniMgr.ClosePanel(MyPanel, () =>
        {
            gameObject.SetActive(false);
        });
    }

    public void Refresh(List<RewardMap> rewardMaps)
    {
        // Every slot is cleared first, so slots beyond the number of returned maps stay hidden.
        // Worked example: with 3 maps and 5 items, slots 0 to 2 are filled and slots 3 and 4 stay
        // hidden.
        foreach (var item in Items)
        {
            item.Clear();
        }

        // Taking the smaller count drops extra maps when there are more maps than slots.
        var min = Mathf.Min(rewardMaps.Count, Items.Count);
        for (int i = 0; i < min; i++)
        {
            Items[i].Refresh(rewardMaps[i]);
        }
    }
}
