/*
 * Drives the in-game HUD for the Noraml, Pvp and Wanted game modes. It shows the widgets for the
 * current mode, loads and posts per-map chat, runs a countdown in Wanted mode, and plays the win
 * and score animations. Awake wires the button callbacks and publishes the static Instance that
 * GameViewDialog uses. OnEnable calls Refresh, which resets TimeOut and HasCheckResult, sets up
 * widgets by GameData.GameModel and reloads chat. The result button opens GameViewDialog behind
 * Mask, and tapping Mask or running the dialog's answer check closes both.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using GUIAnimator;
using System.Collections.Generic;
using Assets.zScripts;
using DG.Tweening;
using LineWebApi;
using LineDatabase.Model;
using DG.Tweening.Plugins.Options;


public class GameView : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so it stays null until this object has been activated once;
    /// GameViewDialog reads it to set HasCheckResult and to close the mask.
    /// </summary>
    public static GameView Instance;

    public GameNormalWin GameNormalWin;
    public PanelPvpTips PanelPvpTips;

    /// <summary>
    /// Seconds left in the Wanted countdown; GoTimeDown sets it and lowers it by one each second.
    /// </summary>
    public int LimitTime;
    /// <summary>
    /// Set true by GoTimeDown when LimitTime reaches zero; cleared by Refresh, OnDisable and at the
    /// start of each countdown.
    /// </summary>
    public bool TimeOut;
    /// <summary>
    /// Set by GameViewDialog after the answer request succeeds; reset on Refresh and OnDisable so
    /// each round starts without a revealed answer.
    /// </summary>
    public bool HasCheckResult;

    /// <summary>
    /// Stage numbers on which GoTips may open the rating prompt.
    /// </summary>
    public List<int> StageRating = new List<int> { 1, 11, 21, 31 };

    public GameObject PanelFunc;
    public GameObject PanelExit;

    public GameObject BtnReset;
    public GameObject BtnSelectStage;
    public GameObject BtnChat;
    public GameObject BtnTips;
    public GameObject BtnChatSend;
    /// <summary>
    /// Hidden in the Inspector but still assigned a click listener in Awake.
    /// </summary>
    [HideInInspector]
    public GameObject BtnBack;
    [HideInInspector]
    public GameObject BtnResult;


    public GameObject Mask;
    public GameObject ObjCreator;
    public GameObject ObjLevel;
    public GameObject ObjChatIamgeOn;
    public GameObject ObjTimeDown;
    public Transform GridPanelScoreAni;


    public GameObject PanelPvpScore;
    public GameObject PanelTipFunc;
    public GameObject PanelChat;

    public Image CreatorDuanWei;

    public ParticleSystem FxWin;

    public Text DesPvpScore;
    public Text DesLevel;
    public Text DesCreator;
    public Text DesZan;
    public Text DesTimeDown;
    public Text DesChatInfo;
    public Text DesChatSend;

    public InputField InputField;

    public GameViewDialog GameViewDialog;

    /// <summary>
    /// Listeners are attached once here; showing and hiding later goes through SetActive, which
    /// reruns OnEnable but not Awake.
    /// </summary>
    void Awake()
    {
        Instance = this;
        EventTriggerListener.Get(BtnBack).onClick = OnClickBack;
        EventTriggerListener.Get(BtnResult).onClick = OnClickResult;
        EventTriggerListener.Get(Mask).onClick = OnTapMask;
        EventTriggerListener.Get(BtnReset).onClick = OnTapReset;
        EventTriggerListener.Get(BtnChat).onClick = OnTapChat;
        EventTriggerListener.Get(BtnSelectStage).onClick = OnBtnSelectStage;
        EventTriggerListener.Get(BtnTips).onClick = OnBtnTips;
        EventTriggerListener.Get(BtnChatSend).onClick = OnBtnChatSend;
        // Mask and the score panel start hidden; OnClickResult and GoScoreAni reveal them.
        Mask.SetActive(false);
        PanelPvpScore.SetActive(false);


    }

    /// <summary>
    /// Posts the trimmed input, prefixed with the player's nickname, under the stage number or, in
    /// Pvp and Wanted, the map GUID.
    /// </summary>
    void OnBtnChatSend(GameObject obj)
    {
        string guid = GameData.Instance.CurStage.ToString();

        if (GameData.GameModel == GameModel.Pvp || GameData.GameModel == GameModel.Wanted)
        {
            guid = StageManager.Instance.CurPvpMapConfig.MapGuid;
        }
        string msg = DesChatSend.text.Trim();

        // Empty or whitespace-only input is dropped before any request is made.
        if (string.IsNullOrEmpty(msg))
        {
            return;
        }
        // A nick of P1 and input "  hi " gives "P1 : hi".
        string chatLine =GameData.PlayerData.Nick +" : "+ msg;

        WebApiManager.PostMapChat(guid, chatLine, (info) =>
         {
             Debug.Log(info.Msg);
             AudioController.Play("Tik");
             // The returned message is prepended, so the newest entry appears first. The input
             // fields clear only in this success callback, so the text stays put when the request
             // fails.
             if (info.ResponeData != null && !string.IsNullOrEmpty(info.ResponeData.Msg))
             {
                 DesChatInfo.text = info.ResponeData.Msg + "\n" + DesChatInfo.text;
             }
             InputField.text = string.Empty;
             DesChatSend.text = string.Empty;
         }, (error) =>
          {

          });
    }

    /// <summary>
    /// Closing snaps the panel back to y = -820, so the next opening slides it from there up to
    /// -336 with an overshoot ease. DOKill stops any slide still running before a new one starts.
    /// </summary>
    void OnTapChat(GameObject obj)
    {
        AudioController.Play("Tik");
        if (PanelChat.activeInHierarchy)
        {
            PanelChat.SetActive(false);
            ObjChatIamgeOn.SetActive(false);
            PanelChat.transform.localPosition = new Vector3(0, -820, 0);
        }
        else
        {
            ObjChatIamgeOn.SetActive(true);
            PanelChat.SetActive(true);
          
            PanelChat.transform.DOKill();
            PanelChat.transform.DOLocalMoveY(-336, 0.3f).SetEase(Ease.OutBack);
        }
    }

    void OnBtnTips(GameObject obj)
    {
        AudioController.Play("Tik");
        PanelPvpTips.Open();
    }

    void OnBtnSelectStage(GameObject obj)
    {
        StageSelectView.Instance.Open();
    }

    /// <summary>
    /// Clears every slot the level requires to be passed by calling GetKey(false), then
    /// reinitialises the drag point if one exists.
    /// </summary>
    void OnTapReset(GameObject obj)
    {
        AudioController.Play("Tik");
        foreach (var slot in GridManager.Instance.NeedPassedSlot)
        {
            slot.GetKey(false);
        }
        if (DragPoint.Instance != null)
        {
            DragPoint.Instance.Init();
        }
    }

    /// <summary>
    /// Hides the grid, this view and the drag point, shows MainView, and switches back to the "bgm"
    /// music.
    /// </summary>
    public void ExitGameView()
    {
        GridManager.Instance.Show(false);
        this.gameObject.SetActive(false);
        MainView.Instance.gameObject.SetActive(true);
        DragPoint.Instance.Show(false, true);
        AudioController.PlayMusic("bgm");
         AudioController.Play("TapClose");
        this.gameObject.SetActive(false);
    }

    public void OnTapMask(GameObject obj)
    {
        Mask.SetActive(false);
        AudioController.Play("TapClose");
        GameViewDialog.Show(false);
    }
    /// <summary>
    /// Each activation rebuilds the HUD for the current mode, so GameData.GameModel and the stage
    /// or map must be set before this view is shown.
    /// </summary>
    void OnEnable()
    {
        Refresh();
    }
    /// <summary>
    /// Stopping coroutines ends any Wanted countdown, so the next Refresh starts a fresh one.
    /// </summary>
    void OnDisable()
    {
        TimeOut = false;
        HasCheckResult = false;
        StopAllCoroutines();
    }
    /// <summary>
    /// Coroutines stop after the win animation starts, so a won Wanted round halts its countdown
    /// with TimeOut left as it was.
    /// </summary>
    public void GoWinAni()
    {
        this.ClearAni();
        GameNormalWin.GoAni();
        StopAllCoroutines();
    }

    /// <summary>
    /// Runs 1.6 s after the call. The rating prompt appears only on stages 1, 11, 21 and 31, and
    /// only if the player has not rated. The feature tip appears only when the current stage is the
    /// limit stage and was also the player's highest stage when the round was won (maxStage).
    /// </summary>
    public void GoTips(int curStage, int maxStage)
    {
        LeanTween.delayedCall(1.6f, () =>
        {
            if (StageRating.Contains(curStage) && !GameData.PlayerData.Rating)
            {
                RatingView.Instance.Open();
            }
            // LimitStage is read when the delayed call fires, not when GoTips is called.
            int limitstage = MainView.Instance.LimitStage;
            if (curStage == limitstage && maxStage == limitstage)
            {
                PanelTipFunc.SetActive(true);
            }
        });
    }

    public void ClearAni()
    {
        GameNormalWin.Clear();
    }

    /// <summary>
    /// Hides the level, creator and score widgets, then turns on the widgets for the current mode.
    /// ShowButton runs between the Noraml block and the Pvp/Wanted blocks, and it hides ObjLevel
    /// whenever MaxStage is zero or less, even in Noraml mode.
    /// </summary>
    public void Refresh()
    {
        TimeOut = false;
        HasCheckResult = false;
        ObjLevel.SetActive(false);
        ObjCreator.SetActive(false);
        PanelPvpScore.SetActive(false);

        if (GameData.GameModel == GameModel.Noraml)
        {
            ObjLevel.SetActive(true);
            BtnSelectStage.SetActive(true);
            BtnTips.SetActive(false);
            ObjTimeDown.SetActive(false);
        }

        ShowButton(true);

        if (GameData.GameModel == GameModel.Pvp)
        {
            ObjCreator.SetActive(true);
            ObjTimeDown.SetActive(false);
            BtnSelectStage.SetActive(false);
            BtnTips.SetActive(true);
            var mapConfig = StageManager.Instance.CurPvpMapConfig;
            DesCreator.text = mapConfig.Creator;

          
            // The creator's rank badge comes from PlayerCraftScore. Its ImageEffect runs only at
            // 3000 or more, so 2999 leaves it off and 3000 turns it on.
            ResManager.Instance.SetDuanWei(CreatorDuanWei, mapConfig.PlayerCraftScore);
            ImageEffect imageeffect = CreatorDuanWei.GetComponent<ImageEffect>();
            if (imageeffect!=null)
            {
                imageeffect.enabled = mapConfig.PlayerCraftScore>=3000;
            }
        }
        if (GameData.GameModel == GameModel.Wanted)
        {
            ObjCreator.SetActive(true);
            ObjTimeDown.SetActive(false);
            BtnSelectStage.SetActive(false);
            BtnTips.SetActive(true);
            var mapConfig = StageManager.Instance.CurPvpMapConfig;
            DesCreator.text = mapConfig.Creator;

            // Wanted mode shows a two-minute countdown. It starts only while the object is active
            // in the hierarchy, because Unity cannot start a coroutine on an inactive object. When
            // Refresh runs from OnEnable, the object is already active.
            ObjTimeDown.SetActive(true);
            if(gameObject.activeInHierarchy)
            {
                // Stopping first keeps two countdowns from lowering LimitTime at the same time
                // when Refresh runs again.
                StopAllCoroutines();
                StartCoroutine(GoTimeDown(2 * 60));
            }


            ResManager.Instance.SetDuanWei(CreatorDuanWei, mapConfig.PlayerCraftScore);
            ImageEffect imageeffect = CreatorDuanWei.GetComponent<ImageEffect>();
            if (imageeffect != null)
            {
                imageeffect.enabled = mapConfig.PlayerCraftScore >= 3000;
            }
        }
        GetChatInfo();
    }

    /// <summary>
    /// Clears the chat text, then fetches messages with arguments 0 and 50 under a key built from
    /// the mode: "Stage:" plus the stage number, or "MapChat:" or "RewardMapChat:" plus the map
    /// GUID.
    /// </summary>
    public void GetChatInfo()
    {
        DesChatInfo.text = string.Empty;
        if (GameData.GameModel == GameModel.Noraml || GameData.GameModel == GameModel.Pvp || GameData.GameModel == GameModel.Wanted)
        {
            string passid = "Stage:" + GameData.Instance.CurStage;
            switch (GameData.GameModel)
            {
                case GameModel.Noraml:
                    break;
                case GameModel.Pvp:
                    passid = "MapChat:" + StageManager.Instance.CurPvpMapConfig.MapGuid;
                    break;
                case GameModel.Wanted:
                    passid = "RewardMapChat:" + StageManager.Instance.CurPvpMapConfig.MapGuid;
                    break;
                default:
                    break;
            }
            WebApiManager.GetMapChat(passid, 0, 50, (response) =>
             {
                 if (response != null && response.ResponeData != null)
                 {
                     // Messages are joined with newlines in the order the server returns them,
                     // with no newline after the last one.
                     for (int i = 0; i < response.ResponeData.Count; i++)
                     {
                         Chat_Client vo = response.ResponeData[i];
                         string info = vo.Msg;
                         if (i == response.ResponeData.Count - 1)
                         {
                             DesChatInfo.text += info;
                         }
                         else
                         {
                             DesChatInfo.text += info + "\n";
                         }
                     }
                 }
             }, (e) =>
             {
                 Debug.LogError("获取地图评价出错:" + e.Msg);
             });
        }
    }

    /// <summary>
    /// The display updates after each decrement. From 120, the first tick shows 01:59 and the tick
    /// that reaches 0 shows 00:00. One more second then passes before the check sees LimitTime
    /// &lt;= 0, sets TimeOut and shows "Lost Game!".
    /// </summary>
    IEnumerator GoTimeDown(int time)
    {
        TimeOut = false;
        this.LimitTime = time;
        while (true)
        {
            yield return new WaitForSeconds(1f);
            if (LimitTime <= 0)
            {
                this.TimeOut = true;
                DesTimeDown.text = "Lost Game!";
                yield break;
            }
            LimitTime--;

            // Example: LimitTime 75 gives min 1 and sec 15, shown as 01:15.
            int min = LimitTime / 60;
            int sec = LimitTime - min * 60;
            string strMin = min.ToString().PadLeft(2, '0');
            string strSec = sec.ToString().PadLeft(2, '0');
            string str = string.Format("{0}:{1}", strMin, strSec);
            DesTimeDown.text = str;
        }
    }

    /// <summary>
    /// The level label appears only once MaxStage is above zero, and only in Noraml mode is
    /// ObjLevel switched on here. It shows CurStage capped at 100, so stage 130 shows 100.
    /// </summary>
    public void ShowButton(bool b)
    {
        PanelFunc.SetActive(b);
        if (GameData.PlayerData.MaxStage > 0)
        {
            if (GameData.GameModel == GameModel.Noraml)
            {
                ObjLevel.SetActive(true);
            }
            int level = Mathf.Min(100,GameData.Instance.CurStage);
            DesLevel.text = level + string.Empty;
        }
        else
        {
            ObjLevel.SetActive(false);
        }
    }

    /// <summary>
    /// Noraml mode leaves immediately. Other modes ask for confirmation through PanelExit unless
    /// the grid reports a win.
    /// </summary>
    public void OnClickBack(GameObject obj)
    {
        AudioController.Play("Tik");
        if (GameData.GameModel == GameModel.Noraml)
        {
            ExitGameView();
        }
        else if (!GridManager.Instance.Win)
        {
            PanelExit.SetActive(true);
        }
        else
        {
            ExitGameView();
        }

    }

    private void OnClickResult(GameObject obj)
    {
        // The mask sits behind the dialog; tapping it closes both through OnTapMask.
        Mask.SetActive(true);
        GameViewDialog.Show(true);
        AudioController.Play("OpenPanel");
    }

    public void Show(bool b)
    {
        this.gameObject.SetActive(b);
    }

    /// <summary>
    /// A zero score shows nothing. Otherwise each child of GridPanelScoreAni is reset to full
    /// opacity at 0.4 scale with the "+score" text, and the score panel pops from 0.4 to full size
    /// in 0.2 s. Each child is expected to carry a CanvasGroup and a Text below it.
    /// </summary>
    public void GoScoreAni(int getScore)
    {
        if (getScore == 0)
        {
            return;
        }


        for (int i = 0; i < GridPanelScoreAni.childCount; i++)
        {
            CanvasGroup group = GridPanelScoreAni.GetChild(i).GetComponent<CanvasGroup>();
            group.alpha = 1;
            Text des = group.GetComponentInChildren<Text>();
            des.text = "+" + getScore;
            group.transform.localScale = Vector3.one * 0.4f;
        }

        PanelPvpScore.transform.localScale = Vector3.one * 0.4f;
        PanelPvpScore.SetActive(true);
        DesPvpScore.text = "+" + getScore;
        LeanTween.scale(PanelPvpScore, Vector3.one, 0.2f).setEase(LeanTweenType.easeOutBack);
        AudioController.PlayMusic("get_gold_04");
        FxWin.Clear(true);
        FxWin.Play(true);
        for (int i = 0; i < GridPanelScoreAni.childCount; i++)
        {
            CanvasGroup ani = GridPanelScoreAni.GetChild(i).GetComponent<CanvasGroup>();
            // Children are staggered 0.1 s apart by index, so three children start at 0, 0.1 and
            // 0.2 s. Each grows to 5x scale while fading out over 0.3 s.
            LeanTween.delayedCall(ani.gameObject, 0.1f * i, () =>
             {
                 LeanTween.scale(ani.gameObject, Vector3.one * 5, 0.3f).setEase(LeanTweenType.linear);
                 ani.DOFade(0, 0.3f);
             });
        }
    }
}
