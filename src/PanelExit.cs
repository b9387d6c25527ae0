/*
 * A confirm dialog: Ok leaves the game view and closes the dialog, while No only closes it. Both
 * play the same sound.
 */
using UnityEngine;

public class PanelExit : MonoBehaviour
{
    public GameObject BtnOk;
    public GameObject BtnNo;

    private void Awake()
    {   
        EventTriggerListener.Get(BtnOk).onClick = (GameObject go) =>
        {
            GameView.Instance.ExitGameView();
            gameObject.SetActive(false);
            AudioController.Play("Tik");
        };
        EventTriggerListener.Get(BtnNo).onClick = OnTapMaskExit;
    }
    private void OnTapMaskExit(GameObject obj)
    {
        gameObject.SetActive(false);
        AudioController.Play("Tik");
    }
}
