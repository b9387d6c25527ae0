/*
 * Plays pop-in and pop-out scale tweens on a UI panel with LeanTween, then calls an optional
 * callback.
 */
using UnityEngine;

public class PanelAniMgr
{
    public static void OpenPanel(GameObject panel, System.Action finish = null)
    {
        // Turning the panel off first re-runs OnEnable even on an already active panel. It then
        // grows from 0.6 to full size with an overshooting ease.
        panel.SetActive(false);
        panel.transform.localScale = Vector3.one*0.6f;
        panel.SetActive(true);
        LeanTween.scale(panel, Vector3.one, 0.26f).setEase(LeanTweenType.easeOutBack).setOnComplete(() =>
        {
            if (finish != null)
            {
                finish.Invoke();
            }
        });
    }

    public static void ClosePanel(GameObject panel,System.Action finish = null)
    {
        // Only shrinks the panel to 0.6; it stays active unless finish hides it.
        LeanTween.scale(panel, Vector3.one * 0.6f, 0.2f).setEase(LeanTweenType.easeInQuad).setOnComplete(() =>
        {
            if (finish != null)
            {
                finish.Invoke();
            }
        });
    }
}
