/*
 * Drives the game's tip overlays. ShowTips sets a localized term from a symbol type, lights the
 * matching highlight images and shows the tip panel. CloseTips clears all of that. ShowFloatStage
 * and ShowFloatText each show a floating banner, hold it for two seconds, then fade it out. Other
 * scripts reach the component through the static Instance set in Awake.
 */
using System.Collections.Generic;
using Assets.zScripts;
using DG.Tweening;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using Ease = DG.Tweening.Ease;

public class TipsView : MonoBehaviour {
    public static TipsView Instance;

    public Text DesTips;

    public Localize DesLocalize;

    public CanvasGroup CanvasGroup;

    public CanvasGroup CanvasFloatStage;

    public CanvasGroup CanvasFloatText;

    public Localize TipsLocalize;

    public List<Image> TipsGameObjects;

    private void Awake()
    {
        Instance = this;
    }

    // Use this for initialization
    void Start()
    {

    }

    /// <summary>
    /// Cases that enable TipsGameObjects[7] need at least eight images in the list. A type that
    /// matches no case and neither range below keeps the term "None", the same term CloseTips uses
    /// for an empty tip.
    /// </summary>
    public void ShowTips(SymbolType type)
    {
        string content = "None";
        switch (type)
        {
            case SymbolType.Sun:
                content = "SymbolSun";
                break;
            case SymbolType.Moon:
                content = "SymbolMoon";
                break;
            case SymbolType.Star:
                content = "SymbolStar";
                break;
            case SymbolType.SunDark:
                content = "SymbolSunDark";
                TipsGameObjects[1].enabled = true;
                break;
            case SymbolType.MoonDark:
                content = "SymbolMoonDark";
                TipsGameObjects[2].enabled = true;
                break;
            case SymbolType.StarDark:
                content = "SymbolStarDark";
                TipsGameObjects[3].enabled = true;
                break;
            case SymbolType.ShapCopy:
                content = "SymbolAngel";
                TipsGameObjects[4].enabled = true;
                break;
            case SymbolType.ShapSub:
                content = "SymbolDemo";
                TipsGameObjects[5].enabled = true;
                break;
            case SymbolType.NearDisable:
                content = "SymbolDisable";
                TipsGameObjects[7].enabled = true;
                break;
            case SymbolType.DisableAnyPoint:
                content = "消除符文";
                break;
            case SymbolType.IgnorNeedPoint:
                content = "解除符文";
                break;
            case SymbolType.MissSelf:
                content = "隐形符文";
                break;
            case SymbolType.NeedOdd:
                content = "排斥符文";
                break;
        }

        // Both range checks rely on the enum's declared order, so reordering SymbolType changes
        // which types count as shapes. The bounds are exclusive, so Shap3R4 itself falls in
        // neither range.
        if (type > SymbolType.Separate6 && type < SymbolType.Shap3R4)
        {
            content = "SymbolShap";
            TipsGameObjects[0].enabled = true;
        }

        if (type > SymbolType.Shap3R4 && type < SymbolType.MaxCount)
        {
            content = "SymbolShapRote";
            TipsGameObjects[6].enabled = true;
        }


        // ShowTips only turns images on; clearing them is left to CloseTips.
        TipsLocalize.SetTerm(content, null);
        CanvasGroup.alpha = 1;
    }

    /// <summary>
    /// Disables every highlight image, whichever ShowTips call enabled it, and hides the panel by
    /// setting its alpha to zero rather than deactivating it.
    /// </summary>
    public void CloseTips()
    {
        foreach (var image in TipsGameObjects)
        {
            image.enabled = false;
        }

        TipsLocalize.SetTerm("None", null);
        CanvasGroup.alpha = 0;
    }

    // 25格挑战TIPS
    public void ShowFloatStage(int stage = 26)
    {
        // The number is shown as plain text. WantedItem and WantedView pass MainView.LimitStage
        // here.
        DesTips.text = stage + string.Empty;
        CanvasFloatStage.alpha = 1;
        // Cancelling the pending LeanTween call and killing any DOTween fade restarts the timing,
        // so a repeat call keeps the banner fully visible for another two seconds instead of
        // fading early.
        LeanTween.cancel(CanvasFloatStage.gameObject);
        CanvasFloatStage.DOKill();
        LeanTween.delayedCall(CanvasFloatStage.gameObject, 2, () =>
        {
            CanvasFloatStage.DOFade(0, 0.42f).SetEase(Ease.InQuad);
        });
    }

    /// <summary>
    /// 飘字
    /// </summary>
    public void ShowFloatText(string ms)
    {
        // The argument is a localization term, not display text.
        DesLocalize.SetTerm(ms, null);
        CanvasFloatText.alpha = 1;
        LeanTween.cancel(CanvasFloatText.gameObject);
        CanvasFloatText.DOKill();
        LeanTween.delayedCall(CanvasFloatText.gameObject, 2, () =>
        {
            CanvasFloatText.DOFade(0, 0.42f).SetEase(Ease.InQuad);
        });
    }

    public void ShowFloatTextBuyFail()
    {
        ShowFloatText("购买失败");
    }
}
