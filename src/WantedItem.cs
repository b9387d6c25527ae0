/*
 * One entry in the wanted list. Refresh fills its labels from a RewardMap and sets its entry cost.
 * Clicking Go checks the player's stage and diamonds, then asks the server to play that map. On
 * success, it fades into the game view with the map loaded.
 */
using Assets.zScripts;
using LineDatabase.Model;
using UnityEngine;
using UnityEngine.UI;

public class WantedItem : MonoBehaviour {
    public Text DesName;

    public Text DesDic;

    public GameObject BtnGo;

    public Text DesMoney;

    public Text DesId;

    public Text DesPool;

    public Text DesCost;

    public int Money;

    public Image ImageCountry;

    public Image ImageIcon;
    /// <summary>
    /// Null means the slot is empty, and Go does nothing. Refresh and Clear set it.
    /// </summary>
    public RewardMap Config;

    private void Awake()
    {
        EventTriggerListener.Get(BtnGo).onClick = Go;
    }

    private void Go(GameObject obj)
    {
        // Players whose MaxStage is at or below the limit are stopped, and the stage banner shows
        // the limit. This check runs before the Config check, so an empty slot still shows the
        // banner.
        int maxStage = GameData.PlayerData.MaxStage;
        var limit = MainView.Instance.LimitStage;
        if (maxStage <= limit)
        {
            AudioController.Play("Tapbutton");
            TipsView.Instance.ShowFloatStage(limit);
            return;
        }

        if (Config == null)
        {
            return;
        }

        // Diamonds are cast to int before the comparison. Money is the cost set in Refresh.
        if ((int)GameData.PlayerData.Diamond < Money)
        {
            TipsView.Instance.ShowFloatText("钻石不足");
            AudioController.Play("Warning");
            return;
        }

        AudioController.Play("Tapbutton");
        LoadingView.Instance.Show(true);
        WebApiManager.PlayRewardMap(Config.ID, respone =>
        {
            AudioController.Play("Tapbutton");
            GameData.GameModel = Assets.zScripts.GameModel.Wanted;
            LoadingView.Instance.Show(false);
            Debug.Log("拿到随机地图");
            AudioController.StopMusic(3);
            WantedView.Instance.gameObject.SetActive(false);
            // Loading and timing happen behind the fade. The map is loaded before GameView.Refresh
            // and the timer start. The grid animation runs only after the 0.6 second fade-out
            // ends.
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
        }, e =>
        {
            LoadingView.Instance.Show(false);
            TipsView.Instance.ShowFloatText(e.Msg);
        });
    }

    /// <summary>
    /// Passing null stores null and returns, leaving labels and visibility untouched. Callers use
    /// Clear first to reset the slot.
    /// </summary>
    public void Refresh(RewardMap rewardMap)
    {
        Config = rewardMap;
        if (Config == null)
        {
            return;
        }

        gameObject.SetActive(true);
        DesName.text = rewardMap.GameUser.NickName;
        DesDic.text = rewardMap.OwenerMessage;
        // Worked example: for a TotalReward of 200, DesMoney shows "+40", DesCost shows "-20", and
        // Money becomes (int)(200 * 0.1f), which is 20.
        DesMoney.text = "+" + rewardMap.TotalReward / 5 + string.Empty;
        DesCost.text = "-" + rewardMap.TotalReward / 10 + string.Empty;
        Money = (int)(rewardMap.TotalReward * 0.1f);
        DesId.text = rewardMap.ID + string.Empty;
        DesPool.text = rewardMap.CurrentReward + string.Empty;
        var country = rewardMap.GameUser.Country;
        var sp = SelectCountyView.Instance.GetCountrySp(country);
        ImageCountry.sprite = sp;
        string icon = "Diamond1";
        // The six listed totals choose Diamond1 to Diamond6. Any other total keeps Diamond1.
        switch (rewardMap.TotalReward)
        {
            case 50:
                icon = "Diamond1";
                break;
            case 100:
                icon = "Diamond2";
                break;
            case 200:
                icon = "Diamond3";
                break;
            case 300:
                icon = "Diamond4";
                break;
            case 400:
                icon = "Diamond5";
                break;
            case 500:
                icon = "Diamond6";
                break;
        }
        ResManager.Instance.SetSprite(ImageIcon, icon);
    }

    public void Clear()
    {
        Config = null;
        DesName.text = string.Empty;
        DesDic.text = string.Empty;
        DesId.text = string.Empty;
        DesPool.text = string.Empty;
        DesMoney.text = string.Empty;
        DesCost.text = string.Empty;
        gameObject.SetActive(false);
    }
}
