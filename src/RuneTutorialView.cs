/*
 * Shows the tutorial panel for one rune: its icon, two example images and a localized explanation.
 * Refresh picks the two image names from the symbol type, in groups for the light, dark, shape and
 * rotate symbols and one by one for the rest, then ShowTips sets the text term. RuneTipView calls
 * Open first and Refresh after.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.zScripts;
using I2.Loc;

public class RuneTutorialView : MonoBehaviour
{
    public static RuneTutorialView Intance;
    public GameObject MyPanel;
    public GameObject BtnClose;
    public Image Icon; //中间选择的符文图案

    /// <summary>
    /// Localize component whose term ShowTips switches.
    /// </summary>
    public Localize Localize;
    public Image ImageTur1;
    public Image ImageTur2; //使用符文


    void Awake()
    {
        Intance = this;

        EventTriggerListener.Get(BtnClose).onClick = Close;
    }

    public void Open()
    {
        AudioController.Play("OpenPanel");
        LeanTween.cancel(this.MyPanel);
        this.gameObject.SetActive(true);
        PanelAniMgr.OpenPanel(this.MyPanel);
    }

    //关闭
    void Close(GameObject obj)
    {
        PanelAniMgr.ClosePanel(MyPanel, () =>
        {
            this.gameObject.SetActive(false);
        });
        AudioController.Play("TapClose");
    }

    public void Refresh(SymbolType type)
    {

        // Same fallback as RuneTipItem: finds the scene object when the static instance is not set
        // yet.
        var rs = ResManager.Instance ?? GameObject.Find("ResManager").GetComponent<ResManager>();
        rs.SetSprite(Icon, type.ToString());

        string sp1 = string.Empty;
        string sp2 = string.Empty;
        // The three light symbols share one pair of images, and the three dark ones share another.
        if (type == SymbolType.Sun || type == SymbolType.Moon || type == SymbolType.Star)
        {
            sp1 = "分离1";
            sp2 = "分离2";
        }
        if (type == SymbolType.SunDark || type == SymbolType.MoonDark || type == SymbolType.StarDark)
        {
            sp1 = "分离黑1";
            sp2 = "分离黑2";
        }
        if (type == SymbolType.ShapD3R1)
        {
            sp1 = "形状1";
            sp2 = "形状2";
        }

        if (type == SymbolType.ShapRote_D3R1)
        {
            sp1 = "旋转1";
            sp2 = "旋转2";
        }

        // Types matched neither here nor above pass empty names to SetSprite.
        switch (type)
        {
            case SymbolType.SeparateCount:
                sp1 = "区域1";
                sp2 = "区域2";
                break;
            case SymbolType.ShapCopy:
                sp1 = "天使1";
                sp2 = "天使2";
                break;
            case SymbolType.ShapSub:
                sp1 = "恶魔1";
                sp2 = "恶魔2";
                break;
            case SymbolType.NearDisable:
                sp1 = "愚者1";
                sp2 = "愚者2";
                break;
            case SymbolType.NeedOdd:
                sp1 = "单数1";
                sp2 = "单数2";
                break;
            case SymbolType.DisableAnyPoint:
                sp1 = "消除1";
                sp2 = "消除2";
                break;
            case SymbolType.IgnorNeedPoint:
                sp1 = "无视1";
                sp2 = "无视2";
                break;
            case SymbolType.MissSelf:
                sp1 = "移除1";
                sp2 = "移除2";
                break;
        }

        rs.SetSprite(ImageTur1, sp1);
        rs.SetSprite(ImageTur2, sp2);
        ShowTips(type);
    }

    /// <summary>
    /// Uses the same term table as RuneTipItem.Refresh, including the range overrides after the
    /// switch; types with no case keep the term None.
    /// </summary>
    public void ShowTips(SymbolType type)
    {
        string localKey = "None";
        switch (type)
        {
            case SymbolType.SeparateCount:
                localKey = "区域介绍";
                break;
            case SymbolType.Sun:
                localKey = "SymbolSun";
                break;
            case SymbolType.Moon:
                localKey = "SymbolMoon";
                break;
            case SymbolType.Star:
                localKey = "SymbolStar";
                break;
            case SymbolType.SunDark:
                localKey = "SymbolSunDark";
                break;
            case SymbolType.MoonDark:
                localKey = "SymbolMoonDark";
                break;
            case SymbolType.StarDark:
                localKey = "SymbolStarDark";
                break;
            case SymbolType.ShapCopy:
                localKey = "SymbolAngel";
                break;
            case SymbolType.ShapSub:
                localKey = "SymbolDemo";
                break;
            case SymbolType.NearDisable:
                localKey = "SymbolDisable";
                break;
            case SymbolType.DisableAnyPoint:
                localKey = "消除符文";
                break;
            case SymbolType.IgnorNeedPoint:
                localKey = "解除符文";
                break;
            case SymbolType.MissSelf:
                localKey = "隐形符文";
                break;
            case SymbolType.NeedOdd:
                localKey = "排斥符文";
                break;
        }
        // Every type strictly between Separate6 and ShapD3R1 in enum order shares the shape text,
        // and every type after Shap3R4 and before MaxCount shares the rotate text, overriding the
        // switch.
        if (type > SymbolType.Separate6 && type < SymbolType.ShapD3R1)
        {
            localKey = "SymbolShap";
        }
        if (type > SymbolType.Shap3R4 && type < SymbolType.MaxCount)
        {
            localKey = "SymbolShapRote";
        }
        Localize.SetTerm(localKey);
    }
}
