/*
 * Main menu hub. It logs in in the background on start, shows diamonds, power and nick, and routes
 * menu taps to game modes and panels. Power is capped at 6, and each recovery period adds one.
 * ShowTimeCounter hands PerSecondGo to TimeMgr as ActionTimeCall, and each call counts
 * PlayerData.RecoverTime down by one. CalculatePower credits power for time away, using
 * LastTimeMark and the stored remaining time. SubPower, AddPower and PerSecondGo keep Power,
 * RecoverTime and the countdown label in step and save after changes.
 */
using System;
using System.Collections.Generic;
using Assets.zScripts;
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;
using LineDatabase.Model;
using LineNetWork.Request;
using LineWebApi.PG;
using UnityEngine;
using UnityEngine.UI;

public class MainView : MonoBehaviour
{

    public static MainView Instance;

    /// <summary>
    /// PlayerPrefs key for the rank notice. A value of 0 shows the notice before the rank view; a
    /// missing key or 1 opens the rank view directly.
    /// </summary>
    private const string NeedTipRank = "NeedTipRank";
    /// <summary>
    /// Players whose MaxStage is at or below this value have roadmap and PVP masked and blocked.
    /// </summary>
    public int LimitStage;
    /// <summary>
    /// True while the recovery countdown runs. SubPower starts a new countdown only when it is
    /// false.
    /// </summary>
    public bool HasCalculatePower;
    public PanelTipRank PanelTipRank;

    public List<GameObject> BtnMasks;
    public Transform GridMain;
    public Transform GridSub;
    public GameObject BtnUser;
    private List<GameObject> _btnMains;
    private List<GameObject> _btnSubs;
    public Text DesNick;
    public Text DesDiamond;
    public Text DesPower;
    public Text DesPowerCalculate;

    public  int RepeatLogin = 0;
    public string UserName;
    public string Nick;
    
    private void Awake()
    {
        Instance = this;
        _btnMains=new List<GameObject>();
        _btnSubs=new List<GameObject>();
        EventTriggerListener.Get(BtnUser).onClick = ClickUser;
        // A button's index is its child order under GridMain, and the switch in OnClickBtnMain
        // depends on it.
        for (int i = 0; i < GridMain.childCount; i++)
        {
            GameObject obj = GridMain.GetChild(i).gameObject;
            _btnMains.Add(obj);
            EventTriggerListener.Get(obj).onClick = OnClickBtnMain;
        }
        for (int i = 0; i < GridSub.childCount; i++)
        {
            GameObject obj = GridSub.GetChild(i).gameObject;
            _btnSubs.Add(obj);
            EventTriggerListener.Get(obj).onClick = OnClickBtnSub;
        }
        DesPowerCalculate.gameObject.SetActive(false);
    }

    private void ClickUser(GameObject obj)
    {
        AudioController.Play("Tapbutton");
        InputNickView.Instance.Open();
    }

    public void OnEnable()
    {
        // Cancelling tweens on DesPower also drops a power deduction still pending from a
        // main-line start.
        LeanTween.delayedCall(0.1f, RefreshView);
        LeanTween.cancel(DesPower.gameObject);
            
    }

    
    
    private void Start()
    {
        LeanTween.delayedCall(0.1f, () =>
        {
            AudioController.PlayMusic("bgm");
            Debug.Log("后台登录");
            Login(nick =>
            {
                Debug.Log("后台登录成功:"+GameData.PlayerData.ScorePuzzle);
                RefreshView();
                ViewManager.Instance.DayTipView.Show(true);
                GameData.StoreData();
            });
        });


        // Runs immediately, before the delayed background login.
        CalculatePower();
    }

    public void CalculatePower()
    {
        long lastMark = GameData.PlayerData.LastTimeMark;
        // Zero means no time mark has been stored, so there is nothing to credit.
        if (lastMark == 0)
        {
            return;
        }
        long cur = System.DateTime.Now.Ticks;

        // Converts current ticks into LastTimeMark's unit through Tick_Unit to get the elapsed
        // time.
        long offsetSeconds = (cur / TimeMgr.Instance.Tick_Unit)  - lastMark;

        //得到当前计时状态的时间
        int recoverTime = 0;
        // Example with 100 remaining, 250 elapsed and a 120 period: one power is added and 150 is
        // left over. AddPower resets RecoverTime to 120, 150/120 adds one more power, and the new
        // remaining time is 120 - (150 - 120) = 90.
        if (offsetSeconds > GameData.PlayerData.RecoverTime)
        {
            long offsetTime = offsetSeconds - GameData.PlayerData.RecoverTime;
            this.AddPower();
            if (GameData.PlayerData.Power < 6)
            {
                if (offsetTime > TimeMgr.Instance.RecoverTime)
                {
                    int recovers = (int) (offsetTime / TimeMgr.Instance.RecoverTime);
                    // At most 6 extra, since power can't exceed 6 and AddPower ignores calls at
                    // the cap.
                    recovers = Mathf.Min(6, recovers);
                    for (int i = 0; i < recovers; i++)
                    {
                        this.AddPower();
                    }
                    // Depends on AddPower having just reset PlayerData.RecoverTime to the full
                    // period.
                    recoverTime = GameData.PlayerData.RecoverTime - (int) (offsetTime - recovers * TimeMgr.Instance.RecoverTime);
                }
                else
                {
                    recoverTime = GameData.PlayerData.RecoverTime - (int)offsetTime;
                }
            }
        }
        else
        {
            // Still within the same period. For example, 100 remaining and 40 elapsed leave 60.
            recoverTime = GameData.PlayerData.RecoverTime - (int) offsetSeconds;
        }

        // Remaining time never exceeds one full period.
        recoverTime = Mathf.Min(recoverTime, TimeMgr.Instance.RecoverTime);
        // At 6 power no countdown is stored or started.
        if (GameData.PlayerData.Power < 6)
        {
            GameData.PlayerData.RecoverTime = recoverTime;
            this.ShowTimeCounter();
        }
        Debug.Log(string.Format("离线时间:{0}分  {1}秒",offsetSeconds/60,offsetSeconds));
        
    }

    public void SubPower()
    {
        GameData.PlayerData.Power--;
        this.DesPower.text = GameData.PlayerData.Power + "";
        // A countdown that is already running keeps its remaining time; only a new one starts at
        // the full period.
        if (!this.HasCalculatePower)
        {
            GameData.PlayerData.RecoverTime = TimeMgr.Instance.RecoverTime;
            this.ShowTimeCounter();
        }
        GameData.StoreData();
    }

    private void ShowTimeCounter()
    {
        DesPowerCalculate.gameObject.SetActive(true);
        this.HasCalculatePower = true;
        // Replaces any earlier callback, so only one countdown drives the timer.
        TimeMgr.Instance.ActionTimeCall = PerSecondGo;
    }

    private void PerSecondGo()
    {
       

        GameData.PlayerData.RecoverTime--;
        // For example, 125 gives min 2 and sec 5, shown as "02:05".
        int min = GameData.PlayerData.RecoverTime / 60;
        int sec = GameData.PlayerData.RecoverTime - min * 60;
        string mins = min.ToString().PadLeft(2, '0');
        string secs = sec.ToString().PadLeft(2, '0');
        string timeValue = string.Format("{0}:{1}", mins, secs);
        DesPowerCalculate.text = timeValue;
        // At zero, AddPower either starts the next period or, on reaching 6, stops the countdown.
        if (GameData.PlayerData.RecoverTime == 0)
        {
          
        
            this.AddPower();
        }
        // Saves on every tenth tick to limit writes while keeping the stored remaining time close
        // to current.
        if (GameData.PlayerData.RecoverTime % 10 == 0)
        {
            GameData.StoreData();
        }
    }

    public void AddPower()
    {
        // Does nothing at the cap, which makes the extra calls from CalculatePower harmless.
        if (GameData.PlayerData.Power >= 6)
        {
            return;
        }

        GameData.PlayerData.Power++;
        GameData.PlayerData.Power = Mathf.Min(6, GameData.PlayerData.Power);
        this.DesPower.text = GameData.PlayerData.Power + "";
        if (GameData.PlayerData.Power == 6)
        {
            this.HasCalculatePower = false;
            TimeMgr.Instance.ActionTimeCall = null;
            DesPowerCalculate.gameObject.SetActive(false);
        }
        else
        {
            // Below the cap, the next period starts at its full length.
            GameData.PlayerData.RecoverTime = TimeMgr.Instance.RecoverTime;
        }
        GameData.StoreData();
    }

    private void OnClickBtnMain(GameObject obj)
    {
        AudioController.Play("Tapbutton");
        // An object not in the list gives -1 and matches no case.
        int mainIndex = _btnMains.IndexOf(obj);

        int maxStage = GameData.PlayerData.MaxStage;
        switch (mainIndex)
        {
            case 0:
                //主线
                if (GameData.PlayerData.Power <= 0)
                {
                    AudioController.Play("Warning");
                    DesPower.transform.DOKill();
                    DesPower.transform.localScale = Vector3.one;
                    // Scale is killed and reset first, so repeated taps don't stack the punch.
                    DesPower.transform.DOPunchScale(Vector3.one * 0.36f, 0.4f, 7);
                    return;
                }
                GameData.GameModel = GameModel.Noraml;
                AudioController.StopMusic(3f);
                // The stage loads while the screen is faded, and the grid animation starts once
                // the fade-out ends.
                ScreenFadeMgr.Instance.FadeIn(0.7f,
                    () =>
                    {
                        this.gameObject.SetActive(false);
                        GameData.Instance.CurStage = GameData.PlayerData.MaxStage;
                        ViewManager.Instance.GameView.Show(true);
                        GameView.Instance.ClearAni();
                        StageManager.Instance.LoadStage(GameData.PlayerData.MaxStage);
                        ScreenFadeMgr.Instance.FadeOut(0.6f, () => { GridManager.Instance.GoGridAni(); });
                    });
                // Checked after 6 s: one power is charged only if the player is still in main-line
                // play at the max stage, and only from stage 10.
                LeanTween.delayedCall(DesPower.gameObject, 6f, () =>
                {
                    if (GameData.GameModel == GameModel.Noraml && GameData.Instance.CurStage == GameData.PlayerData.MaxStage&&GameData.PlayerData.MaxStage>=10)
                    {
                        SubPower();
                    }
                });
                break;
            case 1:
                if (maxStage <= LimitStage)
                {
                    TipsView.Instance.ShowFloatStage(LimitStage);
                    return;
                }
                //roadmap
                if (WebApiManager.HasLogin == false)
                {
                    // Logs in and then re-runs this branch, so every check repeats with the new
                    // session.
                    Login(nick => { this.OnClickBtnMain(1); });
                    return;
                }
                if (string.IsNullOrEmpty(GameData.PlayerData.Nick))
                {
                    DesNick.text=string.Empty;
                    // A nick is required before the map select opens; the callback opens it after
                    // naming succeeds.
                    InputNickView.Instance.Open(()=>
                    {
                        ViewManager.Instance.MapSelectView.Show(true);
                    });
                    return;
                }
                ViewManager.Instance.MapSelectView.Show(true);
                break;
            case 2:
                //PVP
                if (GameData.PlayerData.Power <= 0)
                {
                    AudioController.Play("Warning");
                    DesPower.transform.DOKill();
                    DesPower.transform.localScale = Vector3.one;
                    DesPower.transform.DOPunchScale(Vector3.one * 0.36f, 0.4f, 7);
                    return;
                }
                if (maxStage <= LimitStage)
                {
                    TipsView.Instance.ShowFloatStage(LimitStage);
                    return;
                }
                MatchView.Instance.Open();
                break;
        }
    }

    public void OnClickBtnMain(int index)
    {
        // Clamped, so an out-of-range index selects the first or last button.
        index = Mathf.Clamp(index, 0, _btnMains.Count - 1);
        GameObject obj = _btnMains[index];
        OnClickBtnMain(obj);
    }

    private void OnClickBtnSub(GameObject obj)
    {
        int subIndex = _btnSubs.IndexOf(obj);
        AudioController.Play("Tapbutton");
        switch (subIndex)
        {
            case 2:
                //Gem shop
                GameShopDiamondView.Instance.Open();
                break;
            case 0:

                if (PlayerPrefs.HasKey(NeedTipRank))
                {
                    int i = PlayerPrefs.GetInt(NeedTipRank);
                    if (i == 0)
                    {
                        this.PanelTipRank.Open(b =>
                        {
                            if (!b)
                            {
                                return;
                            }

                            PlayerPrefs.SetInt(NeedTipRank, 1);
                            this.OnClickBtnSub(_btnSubs[0]);
                        });
                        return;
                    }
                }

                //Rank
                WebApiManager.GetPuzzleRank(0,50, respone =>
                {
                    ViewManager.Instance.RankView.PvpRanks = respone.ResponeData;
                });
                WebApiManager.GetCraftRank(0,50, respone =>
                {
                    ViewManager.Instance.RankView.MapRanks = respone.ResponeData;
                });
                LoadingView.Instance.Show(true);
                WebApiManager.GetRicherRank(0, 50, (respone) =>
                {
                    GameLogger.JsonLog("RankPuzzle : ",respone.ResponeData);
                    this.gameObject.SetActive(false);
                    LoadingView.Instance.Show(false);
                    ViewManager.Instance.RankView.Show(true);
                    ViewManager.Instance.RankView.DiamondRanks = respone.ResponeData;
                    ViewManager.Instance.RankView.Refresh();
                }, error =>
                {
                    LoadingView.Instance.Show(false);
                    Debug.LogError("拿财富排行榜出错:"+error.Msg);
                });
                break;
            case 1:
                //Rune
                RuneTipView.Instance.Open();
                break;
            case 4:
                //Setting
                SettingView.Instance.Open();
                break;
            case 3:
                LoadingView.Instance.Show(true);
                //RewardMap
                UnityEngine.Debug.Log("进入悬赏界面");
                WebApiManager.GetRandomRewardMaps(maps =>
                {
                    // Null maps only hide loading; no view or tip is shown.
                    if (maps == null)
                    {
                        LoadingView.Instance.Show(false);
                        return;
                    }

                    LoadingView.Instance.Show(false);
                    WantedView.Instance.Refresh(maps);
                    WantedView.Instance.Open();
                }, e =>
                {
                    LoadingView.Instance.Show(false);
                    TipsView.Instance.ShowFloatText("No maps");
                    Debug.LogError("获取随机悬赏地图出错:" + e.Msg);
                });
                break;
        }
    }

    public void RefreshView()
    {
        if (GameData.PlayerData == null)
        {
            return;
        }
        // The masks are hidden once MaxStage passes LimitStage and shown otherwise.
        if (GameData.PlayerData.MaxStage > LimitStage)
        {
            foreach (var btnMask in BtnMasks)
            {
                btnMask.SetActive(false);    
            }
            
        }
        else
        {
            foreach (var btnMask in BtnMasks)
            {
                btnMask.SetActive(true);    
            }
        }

        DesDiamond.text = string.Empty;
        DesPower.text = string.Empty;
        DesNick.text = string.Empty;
        ObscuredInt diamond = GameData.PlayerData.Diamond;
        ObscuredInt power = GameData.PlayerData.Power;
        string nick = GameData.PlayerData.Nick;


        DesDiamond.text = diamond + "";
        DesPower.text = power + "";
        DesNick.text = nick;
    }

    public void Login(Action<string> success=null,Action errorResult=null)
    {
        // The success callback receives the locally stored nick, not a value from the response.
        WebApiManager.Login(GameData.PlayerData.GetUserName(), GameData.PlayerData.UserId, GameData.PlayerData.MaxStage,
            rsp =>
            {
                if (success != null)
                    success.Invoke(GameData.PlayerData.Nick);
            }, error =>
            {
                Debug.Log("登录时出现错误:" + error.Msg);
                if (errorResult != null)
                    errorResult.Invoke();
            });
    }
}
