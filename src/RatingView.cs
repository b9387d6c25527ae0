/*
 * Runs the rate-the-app prompt: Open shows MyPanel with its animation, and each of the three
 * buttons closes it. Rate now and no both set PlayerData.Rating and save before closing, while
 * remind later only closes and leaves the flag as it was.
 */
using UnityEngine;

public class RatingView : MonoBehaviour
{
    public static RatingView Instance;

    public GameObject MyPanel;
    public GameObject BtnRateNow;
    public GameObject BtnRateNo;
    public GameObject BtnRateRemind;

    void Awake()
	{
        Instance = this;
        // The panel starts hidden so that it only appears through Open.
        MyPanel.SetActive(false);
        EventTriggerListener.Get(BtnRateNow).onClick	= OnRateNow;
        EventTriggerListener.Get(BtnRateNo).onClick	= OnRateNo;
        EventTriggerListener.Get(BtnRateRemind).onClick	= OnRateRemind;
	}
	public void Open()
	{
		Debug.Log("开启评论弹窗");
		this.gameObject.SetActive(true);
		PanelAniMgr.OpenPanel(MyPanel);
	}

	void OnRateNow(GameObject obj)
	{
		AudioController.Play("Tik");
		GameData.PlayerData.Rating = true;
		GameData.StoreData();
		RateMgr.Instance.GoRateUrl();

		// Hidden at once without the close animation, unlike the other two buttons.
		this.gameObject.SetActive(false);

		Debug.Log("处理评价事件-----------------");
	}
	void OnRateNo(GameObject obj)
	{
		AudioController.Play("Tik");
		GameData.PlayerData.Rating = true;
		GameData.StoreData();
		PanelAniMgr.ClosePanel(MyPanel, () => {
            this.gameObject.SetActive(false);
        });
	}

    void OnRateRemind(GameObject obj)
    {
        AudioController.Play("Tik");
        PanelAniMgr.ClosePanel(MyPanel, () => {
            this.gameObject.SetActive(false);
        });
    }
}
