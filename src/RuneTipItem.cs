/*
 * Shows one entry of the rune tip list: the symbol's icon by enum name, a localized name and a row
 * of star marks. Refresh stores the type, sets the icon through ResManager and picks a
 * localization term. A short delayed call then trims the localized text, and OnEnable repeats
 * Refresh with the stored type.
 */
using LineGame;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using Assets.zScripts;
using I2.Loc;

/// <summary>
/// 符文提示Item
/// </summary>
public class RuneTipItem : MonoBehaviour
{
    public Image Icon;
    public SymbolType Type;
    public List<GameObject> Stars;
    public Text DesName;
    public Localize Localize;

    void Awake() { }

    /// <summary>
    /// Turns every star off, then the first count on; count must not exceed Stars.Count or the
    /// indexing throws, and zero or a negative count leaves all stars off.
    /// </summary>
    public void SetStar(int count)
    {
        foreach (var item in Stars)
        {
            item.SetActive(false);
        }
        for (int i = 0; i < count; i++)
        {
            Stars[i].SetActive(true);
        }
    }

    public void Refresh(SymbolType type)
    {
        // Type is stored before the None check so that OnEnable replays whatever was last set;
        // None leaves the icon and text unchanged.
        Type = type;
        if (Type == SymbolType.None)
            return;

        // Falls back to a scene object named ResManager when the static instance is not set yet,
        // as when this runs before ResManager.Awake.
        var rs = ResManager.Instance ?? GameObject.Find("ResManager").GetComponent<ResManager>();
        // The sprite is looked up by the enum's name, so the sprite assets must carry the exact
        // enum names.
        rs.SetSprite(Icon, Type.ToString());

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
            case SymbolType.Shap4Star:
                localKey = "SymbolShap";
                break;
            case SymbolType.ShapRote_D3R1:
                localKey = "SymbolShapRote";
                break;
            case SymbolType.NearDisable:
                localKey = "SymbolDisable";
                break;
            case SymbolType.IgnorNeedPoint:
                localKey = "解除符文";
                break;
            case SymbolType.DisableAnyPoint:
                localKey = "消除符文";
                break;
            case SymbolType.NeedOdd:
                localKey = "排斥符文";
                break;
            case SymbolType.MissSelf:
                localKey = "隐形符文";
                break;
        }

        // These range checks run after the switch and override it for every value strictly between
        // the bounds in enum order.
        if (type > SymbolType.Separate6 && type < SymbolType.ShapD3R1)
        {
            localKey = "SymbolShap";
        }
        if (type > SymbolType.Shap3R4 && type < SymbolType.MaxCount)
        {
            localKey = "SymbolShapRote";
        }
        Localize.SetTerm(localKey);

        // Waits 0.1 s so the term set above has reached DesName, then keeps only the first line
        // and strips ASCII and full-width colons; a text of Sun： followed by a second line becomes
        // Sun.
        LeanTween.delayedCall(gameObject, 0.1f, () =>
        {
            var text = DesName.text.Split('\n')[0].Replace(":", string.Empty);
            text = text.Replace("：", string.Empty);
            DesName.text = text;
        });
    }

    void OnEnable()
    {
        Refresh(Type);
    }
}
