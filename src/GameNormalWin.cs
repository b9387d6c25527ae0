using UnityEngine;

/// <summary>
/// The win panel of a round.
/// </summary>
public class GameNormalWin : MonoBehaviour
{
    public GameObject MyPanel;

    public void GoAni()
    {
        gameObject.SetActive(true);
        PanelAniMgr.OpenPanel(MyPanel);
    }

    public void Clear()
    {
        gameObject.SetActive(false);
    }
}
