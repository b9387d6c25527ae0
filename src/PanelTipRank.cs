/*
 * A yes/no prompt reached through the static Instance. Open stores one callback, and each answer
 * hides the panel and then passes true or false to that callback.
 */
using System;
using UnityEngine;

public class PanelTipRank : MonoBehaviour
{
    public GameObject BtnYes;
    public GameObject BtnNo;

    private Action<bool> _doAction;

    public static PanelTipRank Instance;
    // Use this for initialization
    private void Awake()
    {
        Instance = this;
        EventTriggerListener.Get(BtnYes).onClick = OnYes;
        EventTriggerListener.Get(BtnNo).onClick = OnNo;
    }

    public void Open(Action<bool> result)
    {
        // Only one callback is held, so opening again before an answer replaces the earlier one.
        _doAction = result;
        AudioController.Play("Tapbutton");
        gameObject.SetActive(true);
    }

    private void OnYes(GameObject obj)
    {
        AudioController.Play("Tapbutton");
        gameObject.SetActive(false);
        if (_doAction != null)
            _doAction(true);
    }
    private void OnNo(GameObject obj)
    {
        AudioController.Play("Tapbutton");
        gameObject.SetActive(false);
        if (_doAction != null)
            _doAction(false);
    }
}
