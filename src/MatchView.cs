/*
 * Starts a PvP match from a panel that shows the player's puzzle rank and score. GoMatch logs in
 * first when needed. EnterPvpMap asks the web API for a random map. On success it fades the
 * screen, swaps the main view for the game view, loads the map and starts the timer. The loading
 * overlay is shown on entry and hidden in each success or error callback.
 */
using System;
using Assets.zScripts;
using I2.Loc;
using LineDatabase.Model;
using LineWebApi.PG;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

public class MatchView : MonoBehaviour
{
    public static MatchView Instance;
    public Text DesRankPuzzle;
    public Text DesScorePuzzle;
    public Text DesRange;
    public Localize Localize;
    public GameObject BtnGo;
    public GameObject BtnTip;
    public GameObject BtnMaskCloes;
    public Image Icon;

    private void Awake()
    {
        Instance = this;
        EventTriggerListener.Get(BtnMaskCloes).onClick = Close;
        EventTriggerListener.Get(BtnGo).onClick = GoMatch;
        EventTriggerListener.Get(BtnTip).onClick = GoTip;
    }

    private void GoTip(GameObject obj)
    {
        SeasonView.Instance.Open();
    }

    private void GoMatch(GameObject obj)
    {
        LoadingView.Instance.Show(true);
        if (!WebApiManager.HasLogin)
        {
            // Without a login, the flow logs in and fetches random maps once, then hides the
            // loader and this panel. EnterPvpMap then fetches again for the map it loads. A failed
            // first fetch only hides the loader.
            MainView.Instance.Login(nick =>
                {
                    //获取随机地图
                    WebApiManager.GetRandomMaps(respone =>
                    {
                        LoadingView.Instance.Show(false);
                        gameObject.SetActive(false);
                        EnterPvpMap();
                    }, error =>
                    {
                        LoadingView.Instance.Show(false);
                    });
                }
                    , null);
        }
        else
        {
            EnterPvpMap();
        }
    }

    /// <summary>
    /// callerror runs only when the map request fails, after the loader is hidden.
    /// </summary>
    public void EnterPvpMap(Action callerror = null)
    {
        WebApiManager.GetRandomMaps(respone =>
        {
            AudioController.Play("Tapbutton");
            GameData.GameModel = GameModel.Pvp;
            LoadingView.Instance.Show(false);
            Debug.Log(("拿到随机地图"));
            AudioController.StopMusic(3);
            MainView.Instance.SubPower();
            // Views are swapped inside the fade-in callback, while the screen is covered. The map
            // is loaded before GameView.Refresh and the timer, so both see the new stage. The
            // fade-out ends by starting the grid animation.
            ScreenFadeMgr.Instance.FadeIn(0.7f, () =>
            {
                gameObject.SetActive(false);
                MainView.Instance.gameObject.SetActive(false);
                GameView.Instance.ClearAni();
                StageManager.Instance.LoadMap(respone.ResponeData.ToLocalModel(), TableType.Table4X4);
                GameView.Instance.Refresh();
                StageManager.Instance.StartTimeCounter();
                ScreenFadeMgr.Instance.FadeOut(0.6f, GridManager.Instance.GoGridAni);
                ViewManager.Instance.GameView.Show(true);
            });
        }, (error) =>
        {
            Debug.LogError("拿随机地图出错:" + error.Msg);
            LoadingView.Instance.Show(false);
            if (callerror != null)
                callerror();
        });
    }

    private void Close(GameObject obj)
    {
        gameObject.SetActive(false);
        AudioController.Play("Tapbutton");
    }

    public void Refresh()
    {
        // There is no null check here, unlike MapSelectView.Refresh, so GameData.PlayerData must
        // be set. Open calls this before activating the panel.
        var playerDataScorePuzzle = GameData.PlayerData.ScorePuzzle;
        var playerDataRankPuzzle = GameData.PlayerData.RankPuzzle;

        DesRange.text = playerDataRankPuzzle + "";

        DesRankPuzzle.text = playerDataRankPuzzle + "";
        DesScorePuzzle.text = playerDataScorePuzzle + "";
        
        ResManager.Instance.SetDuanWei(Icon, playerDataScorePuzzle);
        var duanWeiName = ResManager.Instance.GetDuanWeiName(playerDataScorePuzzle);
        Localize.SetTerm(duanWeiName);
    }

    public void Open()
    {
        Refresh();
        gameObject.SetActive(true);
    }
}
