/*
 * Draws a full-screen IMGUI overlay whose opacity is tweened with LeanTween for screen
 * transitions. Start builds a 1x1 black texture that OnGUI stretches over the screen, tinted by
 * Color, and it is drawn only while OnDraw is true. The FadeIn methods turn drawing on and raise
 * alpha from 0 to 1; FadeOut lowers it from 1 to 0 and then turns drawing off. Each fade first
 * cancels the tweens on this GameObject, so a new fade replaces one in progress and the cancelled
 * fade's completion does not run.
 */
using System;
using UnityEngine;

/// <summary>
/// 屏幕过度
/// </summary>
public class ScreenFadeMgr : MonoBehaviour
{
    public static ScreenFadeMgr Instance;
    private Texture2D _texture;
    public Color Color = Color.black;
    public bool OnDraw; //黑屏动画 播放

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        OnDraw = false;
        _texture = new Texture2D(1, 1);
        _texture.SetPixel(0, 0, Color.black);
        _texture.Apply();
    }


    public void FadeIn(float time, LeanTweenType type = LeanTweenType.linear, Action finish = null)
    {
        OnDraw = true;
        LeanTween.cancel(gameObject);
        // This overload leaves drawing on after the fade and calls finish as soon as the overlay
        // is fully opaque.
        LeanTween.value(gameObject, alpha => { Color.a = alpha; }, 0f, 1f, time).setEase(type).setOnComplete(() =>
        {
            if (finish != null) finish();
        });
    }

    public void FadeIn(float time, Action finish = null)
    {
        OnDraw = true;
        Color.a = 0;
        LeanTween.cancel(gameObject);
        LeanTween.value(gameObject, alpha => { Color.a = alpha; }, 0f, 1f, time).setEase(LeanTweenType.linear)
            .setOnComplete(() =>
            {
                Color.a = 1;
                LeanTween.delayedCall(0.1f, () =>
                {
                    if (finish != null) finish();
                });
            });
    }


    public void FadeOut(float time, Action finish = null)
    {
        OnDraw = true;
        LeanTween.cancel(gameObject);
        Color.a = 1;
        LeanTween.value(gameObject, alpha => { Color.a = alpha; }, 1f, 0f, time).setEase(LeanTweenType.linear)
            .setOnComplete(() =>
            {
                Color.a = 0;
                // Drawing stops once alpha reaches 0, so the overlay is gone before finish runs
                // 0.1 seconds later.
                OnDraw = false;
                LeanTween.delayedCall(0.1f, () =>
                {
                    if (finish != null) finish();
                });
            });
    }

    private void DrawOnGui()
    {
        GUI.color = Color;
        GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), _texture);
    }

    private void OnGUI()
    {
        if (!OnDraw) return;
        DrawOnGui();
    }
}
