/*
 * Closing this tip also exits the game view, so dismissing it always leaves the game.
 */
using UnityEngine;

public class PanelTipNewFunc : MonoBehaviour
{
    public GameObject BtnTipFuncClose;

    private void Awake()
    {
        EventTriggerListener.Get(BtnTipFuncClose).onClick = OnTipFuncClose;
    }

    private void OnTipFuncClose(GameObject obj)
    {
        gameObject.SetActive(false);
        GameView.Instance.ExitGameView();
    }
}
