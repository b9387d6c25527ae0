/*
 * Dialog for setting the player's nickname. Open stores an optional callback and shows the panel.
 * The confirm button sends the typed name to the server; on success the main view is refreshed,
 * the name is saved in local player data and the callback runs. On failure a warning tip appears
 * and the panel closes, and the mask button closes it without sending anything.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class InputNickView : MonoBehaviour
{
    public static InputNickView Instance;
    public Text DesNick;
    public GameObject BtnNickGo;
    public GameObject BtnMask;
    public Action ActionGetNick;


    private void Awake()
    {
        Instance = this;
        EventTriggerListener.Get(BtnNickGo).onClick = OnClickBtnNickGo;
        EventTriggerListener.Get(BtnMask).onClick = Close;
    }

    private void Close(GameObject obj)
    {
        AudioController.Play("Tapbutton");
        this.gameObject.SetActive(false);
    }

    public void Open(Action getnickAction=null)
    {
        // Assigned even when null, so a callback from an earlier Open never fires for a later one.
        this.ActionGetNick = getnickAction;
        this.gameObject.SetActive(true);
    }

    private void OnClickBtnNickGo(GameObject obj)
    {
        string getNick = DesNick.text;
        // Empty input leaves the panel open and sends nothing.
        if (string.IsNullOrEmpty(getNick))
        {
            return;
        }
        LoadingView.Instance.Show(true);
        // Without a server session it logs in instead and then re-enters main button 1. The typed
        // name is not sent on this path.
        if (WebApiManager.HasLogin == false)
        {
            MainView.Instance.Login(nick =>
            {
                LoadingView.Instance.Show(false);
                MainView.Instance.OnClickBtnMain(1);
            });
            return;
        }

        WebApiManager.ChangeNickName(getNick,
            (res) =>
            {
                Debug.Log("修改昵称成功:" + getNick);
                AudioController.Play("Tapbutton");
                this.gameObject.SetActive(false);
                MainView.Instance.RefreshView();
                // The local nick changes only after the server has accepted it, and it is then
                // persisted.
                GameData.PlayerData.Nick = getNick;
                GameData.StoreData();
                LoadingView.Instance.Show(false);
                if (ActionGetNick!=null)
                {
                    ActionGetNick.Invoke();
                }

            }, error =>
            {
                Debug.LogError("修改昵称出错:" + getNick);
                AudioController.Play("Warning");
                LoadingView.Instance.Show(false);
                TipsView.Instance.ShowFloatText("昵称出错,可能存在非法字符");
                this.gameObject.SetActive(false);
            });
    }
}
