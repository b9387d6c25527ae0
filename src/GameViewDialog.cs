/*
 * Bottom-sheet dialog opened from GameView. It shows the player's diamonds, the diamond price of
 * revealing the current level's answer, and buttons to buy diamonds or watch a rewarded ad. Show
 * slides it between y = -840 and -442 and calls Refresh, which sets CheckResultCost from the stage
 * in Noraml mode, from the creator's PlayerCraftScore in Pvp, or to a flat 20 in Wanted. The
 * answer check and the ad reward both log in first when WebApiManager reports no login, then call
 * the server and store GameData on success.
 */
using UnityEngine;
using UnityEngine.UI;
using GUIAnimator;
using Assets.zScripts;
using  DG.Tweening;
using LineWebApi;
using LineDatabase.Model;
using UnityEngine.Advertisements;
public class GameViewDialog : MonoBehaviour
{
    public static GameViewDialog Instance;
    

    public GameObject BtnBuyDiamond;
    public GameObject BtnCheckResult;
    public GameObject BtnGetAd;
    /// <summary>
    /// Extra notice shown in Wanted mode, and in Pvp when PlayerCraftScore is 2000 or more.
    /// </summary>
    public GameObject ObjTip;

    public Text DesDiamond;
    public Text DesResult;
    public Text DesAdCount;

    void Awake()
    {
        Instance = this;
        EventTriggerListener.Get(BtnBuyDiamond).onClick = BuyDiamond;
        EventTriggerListener.Get(BtnCheckResult).onClick = CheckResult;
        EventTriggerListener.Get(BtnGetAd).onClick = GetAd;
    }

    /// <summary>
    /// Hides the notice, clears the ad-count text, shows the diamond balance and recomputes
    /// CheckResultCost for the current mode. In any other mode the previous cost and text remain.
    /// </summary>
    public void Refresh()
    {
        ObjTip.SetActive(false);
        DesDiamond.text = GameData.PlayerData.Diamond + string.Empty; 
        DesAdCount.text = string.Empty;
        if (GameData.GameModel == GameModel.Noraml)
        {
            int stage = GameData.Instance.CurStage;
            // Stage tiers: up to 10 costs 5, 11–20 costs 10, 21–30 costs 15, 31–40 costs 20, and
            // above 40 costs 30. For example, stage 25 matches only the third range and costs 15.
            CheckResultCost = 5;
            if (stage<=10)
            {
                CheckResultCost = 5;
            }
            if (stage > 10 && stage <= 20)
            {
                CheckResultCost = 10;
            }
            if (stage >20 && stage <=30)
            {
                CheckResultCost = 15;
            }
            if (stage > 30 && stage <= 40)
            {
                CheckResultCost = 20;
            }
            if (stage >40)
            {
                CheckResultCost = 30;
            }
            DesResult.text = "-" + CheckResultCost;
        }
        if (GameData.GameModel == GameModel.Pvp)
        {
            var cur = StageManager.Instance.CurPvpMapConfig;
            // Tiers step by 500 points of PlayerCraftScore: below 1500 costs 10, then 15, 20, 25
            // and 30, and 3500 or more costs 40. For example, 2750 falls in [2500, 3000) and costs
            // 25.
            if (cur.PlayerCraftScore < 1500)
            {
                CheckResultCost = 10 ;
            }
            if (cur.PlayerCraftScore >= 1500 && cur.PlayerCraftScore < 2000)
            {
                CheckResultCost = 15;
            }
            if (cur.PlayerCraftScore >= 2000 && cur.PlayerCraftScore < 2500)
            {
                CheckResultCost = 20;
            }
            if (cur.PlayerCraftScore >= 2500 && cur.PlayerCraftScore < 3000)
            {
                CheckResultCost = 25;
            }
            if (cur.PlayerCraftScore >= 3000 && cur.PlayerCraftScore < 3500)
            {
                CheckResultCost = 30;
            }
            if (cur.PlayerCraftScore >= 3500)
            {
                CheckResultCost = 40;
            }
            DesResult.text = "-" + CheckResultCost;
            if (cur.PlayerCraftScore>=2000)
            {
                ObjTip.SetActive(true);
            }
            
            
        }
        if (GameData.GameModel == GameModel.Wanted)
        {
            ObjTip.SetActive(true);
            CheckResultCost = 20;
            DesResult.text = "-" + CheckResultCost;
        }
    }
    /// <summary>
    /// DOKill stops any slide still running so an opening and a closing do not overlap. Closing
    /// slides down to -840 in 0.2 s and deactivates only when the tween completes. Opening snaps to
    /// -840, activates the object, slides up to -442 with an overshoot ease and then recomputes the
    /// cost.
    /// </summary>
    public void Show(bool b)
    {
        transform.DOKill();
        DesDiamond.text = GameData.PlayerData.Diamond + string.Empty;
        if (b == false)
        {
            transform.DOLocalMoveY(-840, 0.2f).SetEase(Ease.InQuart).OnComplete(() =>
            {
                transform.gameObject.SetActive(false);
            });
        }
        else
        {
            transform.localPosition = new Vector3(0, -840, 0);
            gameObject.SetActive(true);
            this.gameObject.SetActive(true);
            transform.DOLocalMoveY(-442, 0.3f).SetEase(Ease.OutBack);
            Refresh();
        }

    }
    void BuyDiamond(GameObject obj)
    {
        GameShopDiamondView.Instance.Open();
    }

    /// <summary>
    /// Diamond price shown on the answer button and checked before the request; Refresh overwrites
    /// this default.
    /// </summary>
    public int CheckResultCost = 10;
    void CheckResult(GameObject obj)
    {
        // With fewer diamonds than the cost, only a warning sound plays, unless GameData is in
        // test mode.
        if (!GameData.Instance.IsTest && GameData.PlayerData.Diamond < CheckResultCost)
        {
            Debug.Log("钻石不足");
            AudioController.Play("Warning");
        }
        else
        {
            // The answer key is the stage number in Noraml mode and the map GUID in Pvp and
            // Wanted.
            string passid = GameData.Instance.CurStage.ToString();
            switch (GameData.GameModel)
            {
                case GameModel.Noraml:
                    passid = GameData.Instance.CurStage.ToString();
                    break;
                case GameModel.Pvp:
                    passid = StageManager.Instance.CurPvpMapConfig.MapGuid;
                    break;
                case GameModel.Wanted:
                    passid = StageManager.Instance.CurPvpMapConfig.MapGuid;
                    break;
                default:
                    break;
            }
            LoadingView.Instance.Show(true);
            Debug.Log("Go 查看答案");
            // Without a session, it logs in first and sends the request from the login callback.
            // On success it sets HasCheckResult, stores GameData, shows the solution path and
            // resets the drag point. On failure it hides the loading view and plays a warning.
            if (WebApiManager.HasLogin == false)
            {
                MainView.Instance.Login((nick) =>
                {
                    WebApiManager.CheckAnswer(passid, (res) =>
                    {
                        Debug.Log("查看答案完成");
                        GameView.Instance.HasCheckResult = true;
                        LoadingView.Instance.Show(false);
                        GameData.StoreData();
                        GridManager.Instance.ShowWinPath(true);
                        if (DragPoint.Instance != null)
                        {
                            DragPoint.Instance.Init();
                        }
                        AudioController.Play("GetCoin");
                    }, (e) =>
                    {
                        LoadingView.Instance.Show(false);
                        Debug.LogError("Go 查看答案 报错:" + e.Msg);
                        AudioController.Play("Warning");
                    });
                });
            }
            else
            {
                WebApiManager.CheckAnswer(passid, (res) =>
                {
                    Debug.Log("查看答案完成");
                    GameView.Instance.HasCheckResult = true;
                    LoadingView.Instance.Show(false);
                    GameData.StoreData();
                    GridManager.Instance.ShowWinPath(true);
                    if (DragPoint.Instance != null)
                    {
                        DragPoint.Instance.Init();
                    }
                    AudioController.Play("GetCoin");
                }, (e) =>
                {
                    LoadingView.Instance.Show(false);
                    Debug.Log("Go 查看答案 报错:" + e.Msg);
                    AudioController.Play("Warning");
                });
            }
        }
        // Runs right after the request is started or refused, so the dialog and mask close without
        // waiting for the server's reply.
        GameView.Instance.OnTapMask(this.gameObject);
    }

    /// <summary>
    /// Plays the "rewardedVideo" placement only when it is ready, and otherwise shows the "AdWait"
    /// float text. The outcome arrives in HandleShowResult.
    /// </summary>
    public void GetAd(GameObject obj)
    {
        Debug.Log("GetAd");
        AudioController.Play("Tapbutton");
        if (Advertisement.IsReady("rewardedVideo"))
        {
            var options = new ShowOptions { resultCallback = HandleShowResult };
            Advertisement.Show("rewardedVideo", options);
        }
        else
        {
            TipsView.Instance.ShowFloatText("AdWait");
        }
    }

    /// <summary>
    /// Only a finished ad is reported to the server; skipped and failed results are just logged.
    /// </summary>
    void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown.");
                if (WebApiManager.HasLogin == false)
                {
                    MainView.Instance.Login((nick) =>
                    {
                        Debug.Log("Go WebApiManager.AdFinished");
                        WebApiManager.AdFinished((res) =>
                        {
                            // After AdFinished succeeds, GameData is stored and Refresh redraws
                            // the balance from GameData.PlayerData.
                            GameData.StoreData();
                            AudioController.Play("GetCoin");
                            Debug.Log("查看广告完毕");
                            Refresh();
                        }, (e) =>
                        {
                            Debug.LogError("查看广告报错:" + e.Msg);
                            AudioController.Play("Warning");
                        });
                    });
                }
                else
                {
                    Debug.Log("Go WebApiManager.AdFinished");
                    WebApiManager.AdFinished((res) =>
                    {
                        GameData.StoreData();
                        AudioController.Play("GetCoin");
                        Debug.Log("查看广告完毕");
                        Refresh();
                    }, (e) =>
                    {
                        Debug.LogError("查看广告报错:" + e.Msg);
                        AudioController.Play("Warning");
                    });
                }
                break;
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                break;
        }
    }
}
