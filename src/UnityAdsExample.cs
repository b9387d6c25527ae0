/*
 * Shows a Unity Ads video from two debug buttons, using either the "rewardedVideo" placement or
 * the default one. HandleShowResult logs how each viewing ended. Nothing is shown while the ad is
 * not ready.
 */
using UnityEngine;
using UnityEngine.Advertisements;


public class UnityAdsExample : MonoBehaviour
{
    // 影片廣告
    public void ShowRewardedAd()
    {
        if (Advertisement.IsReady("rewardedVideo"))
        {
            var options = new ShowOptions { resultCallback = HandleShowResult };
            Advertisement.Show("rewardedVideo", options);
        }
    }

    private void Go()
    {
        if (Advertisement.IsReady()) // 判斷廣告是否
        {
            var options = new ShowOptions { resultCallback = HandleShowResult };
            Advertisement.Show(options); // 顯示廣告並呼叫HandleShowResult確認狀態
        }
    }
    /// <summary>
    /// Only logs the outcome. Each of the three ShowResult values gets its own message, and Failed
    /// is logged as an error.
    /// </summary>
    void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown.");
                break;
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                break;
        }
    }

    /// <summary>
    /// OnGUI runs on every GUI event, so both buttons are redrawn in immediate mode each frame.
    /// </summary>
    public void OnGUI()
    {
        if (GUILayout.Button("go"))
        {
            ShowRewardedAd();
        }
        if (GUILayout.Button("go2"))
        {
            Go();
        }
    }
    
}
