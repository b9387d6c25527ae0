/*
 * A simple info panel that Open shows and the close button hides.
 */
using UnityEngine;

public class PanelPvpTips : MonoBehaviour
{
    public GameObject BtnClose;

    private void Awake()
    {
        EventTriggerListener.Get(BtnClose).onClick = OnClose;
    }

    private void OnClose(GameObject obj)
    {
        gameObject.SetActive(false);
    }

    public void Open()
    {
        gameObject.SetActive(true);
    }
}
