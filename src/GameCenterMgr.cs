/*
 * Listens for Game Center authentication. One second after the callback, it switches the stored
 * user to the Game Center player id and logs in again when that id differs from the saved one.
 */
using System.Collections;
using UnityEngine;

public class GameCenterMgr : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        KTGameCenter.SharedCenter().GCUserAuthenticated += GCAuthentication;
    }

    private void OnDisable()
    {
        KTGameCenter.SharedCenter().GCUserAuthenticated -= GCAuthentication;
    }

    void GCAuthentication(string value)
    {
        Debug.Log("GC登录收到回调：" + value);
        StartCoroutine( GcCoroutine());

    }
    /// <summary>
    /// The id is prefixed with GameCenter_ before comparison; an empty id or an unchanged user ends
    /// the coroutine without saving.
    /// </summary>
    IEnumerator GcCoroutine()
    {
        yield return new WaitForSeconds(1);
        Debug.Log("GC信息：  alias= " + KTGameCenter.SharedCenter().PlayerAlias + " name= " + KTGameCenter.SharedCenter().PlayerName + " id= " + KTGameCenter.SharedCenter().PlayerId);
        string userId = KTGameCenter.SharedCenter().PlayerId;
        if (string.IsNullOrEmpty(userId))
        {
            yield break;
        }
        userId = string.Format("GameCenter_{0}", userId);
        if (userId == GameData.PlayerData.UserId)
        {
            yield break;
        }
        GameData.PlayerData.UserId = userId;
        GameData.StoreData();
        MainView.Instance.Login((nick) =>
        {
            Debug.Log("用gc账号重新登录,GC账号为:" + GameData.PlayerData.UserId);
        
        });

    }

}
