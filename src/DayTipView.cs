/*
 * Shows a popup that compares the player's current score and diamonds with the snapshot in
 * GameData.Instance.TemPlayerData, and scales the panel in or out with LeanTween. Show gates every
 * open and close request, and OpenTipPanel refreshes the texts before the panel becomes visible.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class DayTipView : MonoBehaviour
{

    public static DayTipView Instance;
    public GameObject MyPanel;
    public GameObject BtnClose;
    public GameObject ObjDayRewards;
    /// <summary>
    /// 浠婅礋鍒嗘暟
    /// </summary>
    public Text DesScore;
    /// <summary>
    /// 鏀剁泭
    /// </summary>
    public Text DesIncome;
    /// <summary>
    /// 浠婃棩閽荤煶
    /// </summary>
    public Text DesDayDiamond;

    void Awake()
    {
        Instance = this;
        EventTriggerListener.Get(BtnClose).onClick = Close;
    }

    void Close(GameObject obj)
    {
        Show(false);
        AudioController.Play("Tapbutton");
    }



    public void Refresh()
    {
        // A delta of zero or more gets a leading plus in lime rich text, while a negative delta
        // already carries its minus sign and is shown in red. For example, 120 now against 100
        // stored shows +20, and 95 shows -5.
        int scoreChange = GameData.PlayerData.ScoreCraft - GameData.Instance.TemPlayerData.ScoreCraft;

        if (scoreChange >= 0)
        {
            DesScore.text = string.Format("<color=lime>+{0}</color>", scoreChange);
        }
        else
        {
            DesScore.text = string.Format("<color=red>{0}</color>",scoreChange);
        }

        int income = (int)GameData.PlayerData.Diamond - (int)GameData.Instance.TemPlayerData.Diamond;
        if(income >= 0)
        {
            DesIncome.text = "+" + income;
        }
        else
        {
            DesIncome.text = "" + income;
        }
    }

    public void Show(bool b)
    {
        // Both early returns leave the panel as it is, so Close also does nothing when no nickname
        // is set or when MaxStage is below MainView.Instance.LimitStage.
        if (String.IsNullOrEmpty(GameData.PlayerData.Nick))
        {
            return;
        }
        if(GameData.PlayerData.MaxStage < MainView.Instance.LimitStage)
        {
            return;
        }
        if (b == false)
        {
            OpenTipPanel(false);
        }
        else
        {
            ObjDayRewards.gameObject.SetActive(false);
            OpenTipPanel(true);
        }
    }

    private void OpenTipPanel(bool b)
    {
        // Cancelling first means a close tween that is still running cannot complete and
        // deactivate a panel that is being reopened.
        LeanTween.cancel(MyPanel);
        if (b)
        {
            Refresh();
            AudioController.Play("OpenPanel");
            MyPanel.SetActive(false);
            gameObject.SetActive(true);

            MyPanel.transform.localScale = Vector3.one * 0.6f;
            MyPanel.SetActive(true);
            LeanTween.scale(MyPanel, Vector3.one, 0.26f).setEase(LeanTweenType.easeOutBack);
        }
        else
        {
            LeanTween.scale(MyPanel, Vector3.one * 0.6f, 0.2f).setEase(LeanTweenType.easeInQuad).setOnComplete(delegate () {
                gameObject.SetActive(false);
                MyPanel.SetActive(false);
            });
        }

    }

}
