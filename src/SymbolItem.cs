/*
 * Displays one rune symbol on a GameObject according to a SymbolType value. Refresh first wipes
 * the previous state through Clear, then picks visuals by where the type falls in the enum's
 * declared order: a sprite named after the type, an arrangement of up to four point transforms
 * laid out by SetPointPos, or the rotation image together with the layout of a matching
 * non-rotating shape. Point visibility is set through ShowShapPoint, and an optional RuneEffect is
 * cleared alongside and then started with the new type. Go reapplies the stored Type from the
 * Inspector context menu.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Assets.zScripts;

public class SymbolItem : MonoBehaviour
{
    /// <summary>
    /// Sprite holder used for types outside the shape ranges; Clear hides it and asks ResManager to
    /// empty it.
    /// </summary>
    public SpriteRenderer ImageSeparate;
    /// <summary>
    /// Enabled only for the rotating shape types, whose points still come from the matching plain
    /// shape layout.
    /// </summary>
    public GameObject ImageRote;
    /// <summary>
    /// Optional; every use is null-checked, so the item works without an effect attached.
    /// </summary>
    public RuneEffect RuneEffect;

    /// <summary>
    /// Current symbol; Go passes it back into Refresh, so a value set in the Inspector can be
    /// previewed.
    /// </summary>
    public SymbolType Type = SymbolType.None;

    /// <summary>
    /// Point markers. Layouts use up to four entries, so the list needs at least four items for the
    /// four-point shapes or indexing throws.
    /// </summary>
    public List<Transform> ShapObjs;
    /// <summary>
    /// Spacing unit for layouts in local space. With 0.1, ShapR4 places points at x = -0.3, -0.1,
    /// 0.1, 0.3 and ShapR3 at -0.2, 0, 0.2, so each row stays centred on the item.
    /// </summary>
    public float DicPoint = 0.1f;

    /// <summary>
    /// Rebuilds the visuals for type. After the visuals, an attached RuneEffect is started with
    /// type for every value except None.
    /// </summary>
    public void Refresh(SymbolType type)
    {
        // Removes sprite, rotation image, points and effect left from the previous symbol, so the
        // branches below only have to turn things on.
        Clear();

        // None leaves the item fully cleared, with Type None and no effect started.
        if (type == SymbolType.None)
            return;

        // Restores the field that Clear set to None. The range checks below compare the enum's
        // underlying values with strict bounds, so the declaration order of SymbolType decides
        // which branch each value takes; inserting or reordering members changes the rendering.
        Type = type;
        // Uses the singleton when set, otherwise looks up a scene object named ResManager; if none
        // exists, GetComponent on the null result throws a NullReferenceException.
        ResManager resManager = ResManager.Instance ?? GameObject.Find("ResManager").GetComponent<ResManager>();

        //náº¿u lÃ  phÃ¢n tÃ¡ch riÃªng, gÃ¡n áº£nh
        if (Type < SymbolType.Separate6 || Type > SymbolType.MaxCount)
        {
            // The sprite is requested by the enum member's name, so renaming a SymbolType member
            // changes which sprite is asked for.
            resManager.SetSprite(ImageSeparate, Type.ToString());
            ImageSeparate.gameObject.SetActive(true);
        }

        //gÃ¡n vá»‹ trÃ­ Ä‘iá»ƒm áº£nh dáº¡ng shap
        if (Type > SymbolType.Separate6 && Type < SymbolType.Shap3R4)
        {
            // Plain shapes place their points directly.
            SetPointPos(Type);
        }

        //gÃ¡n shap xoáº¯yoay dáº¡ng RU-RD vvv
        if (Type > SymbolType.Shap3R4 && Type < SymbolType.MaxCount)
        {
            // Rotation types show the extra image, then reuse the point layout of their
            // non-rotating counterpart; a rotation type without a case here shows the image with
            // all points still hidden from Clear.
            ImageRote.SetActive(true);
            switch (type)
            {
                case SymbolType.ShapRote_L2U1:
                    SetPointPos(SymbolType.ShapL2U1);
                    break;
                case SymbolType.ShapRote_D3R1:
                    SetPointPos(SymbolType.ShapD3R1);
                    break;
                case SymbolType.ShapRote_D3L1:
                    SetPointPos(SymbolType.ShapD3L1);
                    break;
                case SymbolType.ShapRote_RU1RD1:
                    SetPointPos(SymbolType.ShapRU1RD1);
                    break;
                case SymbolType.ShapRote_U2RU1:
                    SetPointPos(SymbolType.ShapU2RU1);
                    break;
                case SymbolType.ShapRote_U2LU1:
                    SetPointPos(SymbolType.ShapU2LU1);
                    break;
            }
        }

        //bump vÃ o nhÃ¢n váº­t, tÃ¹y theo dáº¡ng hiá»ƒn thá»‹, hieu ung
        if (this.RuneEffect != null)
            this.RuneEffect.Go(type);
    }

    /// <summary>
    /// Resets to the empty state: Type None, both images hidden, sprite emptied via ResManager,
    /// every point hidden, and the effect cleared if present. Refresh relies on this before
    /// drawing.
    /// </summary>
    public void Clear()
    {
        Type = SymbolType.None;
        ImageSeparate.gameObject.SetActive(false);
        ImageRote.SetActive(false);
        // Same ResManager lookup as in Refresh, with the same exception if no ResManager object
        // can be found.
        ResManager resManager = ResManager.Instance ?? GameObject.Find("ResManager").GetComponent<ResManager>();
        resManager.SetEmpty(ImageSeparate);
        // A count of 0 makes ShowShapPoint hide every entry without enabling any.
        ShowShapPoint(0);

        if (this.RuneEffect != null)
            this.RuneEffect.Clear();
    }

    /// <summary>
    /// Each case enables the first n points through ShowShapPoint and then sets their local
    /// positions in multiples of DicPoint with z = 0. A type with no case changes neither
    /// visibility nor positions, so whatever the previous call left stays visible when this is
    /// called directly.
    /// </summary>
    public void SetPointPos(SymbolType type)
    {
        switch (type)
        {
            // Single point at the item's origin.
            case SymbolType.ShapP1:
                ShowShapPoint(1);
                ShapObjs[0].localPosition = new Vector3(0, 0, 0);
                break;
            // Even counts use odd multiples of DicPoint (±1, ±3) so the points stay symmetric
            // about the origin; ShapU2 and ShapU4 do the same vertically.
            case SymbolType.ShapR2:
                ShowShapPoint(2);
                ShapObjs[0].localPosition = new Vector3(-DicPoint * 1, 0, 0);
                ShapObjs[1].localPosition = new Vector3(+DicPoint * 1, 0, 0);
                break;
            case SymbolType.ShapR3:
                // Odd counts use even multiples (0, ±2), with the middle point on the origin.
                ShowShapPoint(3);
                ShapObjs[0].localPosition = new Vector3(-DicPoint * 2, 0, 0);
                ShapObjs[1].localPosition = new Vector3(0, 0, 0);
                ShapObjs[2].localPosition = new Vector3(+DicPoint * 2, 0, 0);
                break;
            case SymbolType.ShapR4:
                ShowShapPoint(4);
                ShapObjs[0].localPosition = new Vector3(-DicPoint * 3, 0, 0);
                ShapObjs[1].localPosition = new Vector3(-DicPoint * 1, 0, 0);
                ShapObjs[2].localPosition = new Vector3(+DicPoint * 1, 0, 0);
                ShapObjs[3].localPosition = new Vector3(+DicPoint * 3, 0, 0);
                break;
            case SymbolType.ShapU2:
                ShowShapPoint(2);
                ShapObjs[0].localPosition = new Vector3(0, -DicPoint * 1, 0);
                ShapObjs[1].localPosition = new Vector3(0, DicPoint * 1, 0);
                break;
            case SymbolType.ShapU3:
                // Listed top to bottom like ShapU4, whereas ShapU2 lists its points bottom to top.
                ShowShapPoint(3);
                ShapObjs[0].localPosition = new Vector3(0, (DicPoint * 2), 0);
                ShapObjs[1].localPosition = new Vector3(0, 0, 0);
                ShapObjs[2].localPosition = new Vector3(0, -(DicPoint * 2), 0);
                break;
            case SymbolType.ShapU4:
                ShowShapPoint(4);
                ShapObjs[0].localPosition = new Vector3(0, DicPoint * 3, 0);
                ShapObjs[1].localPosition = new Vector3(0, DicPoint * 1, 0);
                ShapObjs[2].localPosition = new Vector3(0, -DicPoint * 1, 0);
                ShapObjs[3].localPosition = new Vector3(0, -DicPoint * 3, 0);
                break;
            case SymbolType.Shap4Star:
                // Corners of a square with side 2 × DicPoint, in the order bottom-left,
                // bottom-right, top-right, top-left.
                ShowShapPoint(4);
                ShapObjs[0].localPosition = new Vector3(-DicPoint, -DicPoint, 0);
                ShapObjs[1].localPosition = new Vector3(DicPoint, -DicPoint, 0);
                ShapObjs[2].localPosition = new Vector3(DicPoint, +DicPoint, 0);
                ShapObjs[3].localPosition = new Vector3(-DicPoint, +DicPoint, 0);
                break;
            case SymbolType.ShapRU1:
                // Two points on a rising diagonal; ShapLU1 mirrors it in x.
                ShowShapPoint(2);
                ShapObjs[0].localPosition = new Vector3(-DicPoint, -DicPoint, 0);
                ShapObjs[1].localPosition = new Vector3(DicPoint, DicPoint, 0);
                break;
            case SymbolType.ShapLU1:
                ShowShapPoint(2);
                ShapObjs[0].localPosition = new Vector3(DicPoint, -DicPoint, 0);
                ShapObjs[1].localPosition = new Vector3(-DicPoint, DicPoint, 0);
                break;
            case SymbolType.ShapL2U1:
                // L-shapes made of three corners of the same 2 × DicPoint square; with 0.1,
                // ShapL2U1 gives (-0.1, 0.1), (-0.1, -0.1), (0.1, -0.1).
                ShowShapPoint(3);
                ShapObjs[0].localPosition = new Vector3(-DicPoint, DicPoint, 0);
                ShapObjs[1].localPosition = new Vector3(-DicPoint, -DicPoint, 0);
                ShapObjs[2].localPosition = new Vector3(+DicPoint, -DicPoint, 0);
                break;
            case SymbolType.ShapL2D1:
                ShowShapPoint(3);
                ShapObjs[0].localPosition = new Vector3(-DicPoint, -DicPoint, 0);
                ShapObjs[1].localPosition = new Vector3(-DicPoint, DicPoint, 0);
                ShapObjs[2].localPosition = new Vector3(+DicPoint, +DicPoint, 0);
                break;
            case SymbolType.ShapR2D1:
                ShowShapPoint(3);
                ShapObjs[0].localPosition = new Vector3(-DicPoint, DicPoint, 0);
                ShapObjs[1].localPosition = new Vector3(+DicPoint, DicPoint, 0);
                ShapObjs[2].localPosition = new Vector3(+DicPoint, -DicPoint, 0);
                break;
            case SymbolType.ShapR2U1:
                ShowShapPoint(3);
                ShapObjs[0].localPosition = new Vector3(-DicPoint, -DicPoint, 0);
                ShapObjs[1].localPosition = new Vector3(+DicPoint, -DicPoint, 0);
                ShapObjs[2].localPosition = new Vector3(+DicPoint, +DicPoint, 0);
                break;
            case SymbolType.ShapD3R1:
                // A column at x = -DicPoint from y = 2 × DicPoint down to -2 × DicPoint, plus a
                // fourth point beside the bottom one; ShapD3L1 mirrors it in x.
                ShowShapPoint(4);
                ShapObjs[0].localPosition = new Vector3(-DicPoint, 2 * DicPoint, 0);
                ShapObjs[1].localPosition = new Vector3(-DicPoint, 0, 0);
                ShapObjs[2].localPosition = new Vector3(-DicPoint, -2 * DicPoint, 0);
                ShapObjs[3].localPosition = new Vector3(DicPoint, -2 * DicPoint, 0);
                break;
            case SymbolType.ShapD3L1:
                ShowShapPoint(4);
                ShapObjs[0].localPosition = new Vector3(DicPoint, 2 * DicPoint, 0);
                ShapObjs[1].localPosition = new Vector3(DicPoint, 0, 0);
                ShapObjs[2].localPosition = new Vector3(DicPoint, -2 * DicPoint, 0);
                ShapObjs[3].localPosition = new Vector3(-DicPoint, -2 * DicPoint, 0);
                break;
            case SymbolType.ShapR3U1:
                // A row of three with a fourth point offset vertically from an end point; the next
                // four cases vary which end and which side.
                ShowShapPoint(4);
                ShapObjs[0].localPosition = new Vector3(-2 * DicPoint, -DicPoint, 0);
                ShapObjs[1].localPosition = new Vector3(0, -DicPoint, 0);
                ShapObjs[2].localPosition = new Vector3(2 * DicPoint, -DicPoint, 0);
                ShapObjs[3].localPosition = new Vector3(2 * DicPoint, DicPoint, 0);
                break;
            case SymbolType.ShapR3D1:
                ShowShapPoint(4);
                ShapObjs[0].localPosition = new Vector3(-2 * DicPoint, DicPoint, 0);
                ShapObjs[1].localPosition = new Vector3(0, DicPoint, 0);
                ShapObjs[2].localPosition = new Vector3(2 * DicPoint, DicPoint, 0);
                ShapObjs[3].localPosition = new Vector3(2 * DicPoint, -DicPoint, 0);
                break;
            case SymbolType.ShapL3D1:
                ShowShapPoint(4);
                ShapObjs[0].localPosition = new Vector3(-2 * DicPoint, -DicPoint, 0);
                ShapObjs[1].localPosition = new Vector3(-2 * DicPoint, DicPoint, 0);
                ShapObjs[2].localPosition = new Vector3(0, DicPoint, 0);
                ShapObjs[3].localPosition = new Vector3(2 * DicPoint, DicPoint, 0);
                break;
            case SymbolType.ShapL3U1:
                ShowShapPoint(4);
                ShapObjs[0].localPosition = new Vector3(-2 * DicPoint, DicPoint, 0);
                ShapObjs[1].localPosition = new Vector3(-2 * DicPoint, -DicPoint, 0);
                ShapObjs[2].localPosition = new Vector3(0, -DicPoint, 0);
                ShapObjs[3].localPosition = new Vector3(2 * DicPoint, -DicPoint, 0);
                break;
            case SymbolType.ShapU3R1:
                ShowShapPoint(4);
                ShapObjs[0].localPosition = new Vector3(-DicPoint, -2 * DicPoint, 0);
                ShapObjs[1].localPosition = new Vector3(-DicPoint, 0, 0);
                ShapObjs[2].localPosition = new Vector3(-DicPoint, 2 * DicPoint, 0);
                ShapObjs[3].localPosition = new Vector3(DicPoint, 2 * DicPoint, 0);
                break;
            case SymbolType.ShapU3L1:
                ShowShapPoint(4);
                ShapObjs[0].localPosition = new Vector3(-DicPoint, 2 * DicPoint, 0);
                ShapObjs[1].localPosition = new Vector3(DicPoint, 2 * DicPoint, 0);
                ShapObjs[2].localPosition = new Vector3(DicPoint, 0, 0);
                ShapObjs[3].localPosition = new Vector3(DicPoint, -2 * DicPoint, 0);
                break;
            case SymbolType.ShapRU1RD1:
                // Three points forming a peak: the ends sit at x = ±2 × DicPoint one unit below,
                // the middle one unit above; ShapRD1RU1 flips it vertically. The + in -2 *
                // +DicPoint has no effect.
                ShowShapPoint(3);
                ShapObjs[0].localPosition = new Vector3(-2 * +DicPoint, -DicPoint, 0);
                ShapObjs[1].localPosition = new Vector3(0, DicPoint, 0);
                ShapObjs[2].localPosition = new Vector3(2 * +DicPoint, -DicPoint, 0);
                break;
            case SymbolType.ShapRD1RU1:
                ShowShapPoint(3);
                ShapObjs[0].localPosition = new Vector3(-2 * DicPoint, DicPoint, 0);
                ShapObjs[1].localPosition = new Vector3(0, -DicPoint, 0);
                ShapObjs[2].localPosition = new Vector3(2 * DicPoint, DicPoint, 0);
                break;
            case SymbolType.ShapRU1LU1:
                ShowShapPoint(3);
                ShapObjs[0].localPosition = new Vector3(-DicPoint, 2 * DicPoint, 0);
                ShapObjs[1].localPosition = new Vector3(DicPoint, 0, 0);
                ShapObjs[2].localPosition = new Vector3(-DicPoint, -2 * DicPoint, 0);
                break;
            case SymbolType.ShapLU1RU1:
                ShowShapPoint(3);
                ShapObjs[0].localPosition = new Vector3(DicPoint, -2 * DicPoint, 0);
                ShapObjs[1].localPosition = new Vector3(-DicPoint, 0, 0);
                ShapObjs[2].localPosition = new Vector3(DicPoint, 2 * DicPoint, 0);
                break;
            case SymbolType.ShapU2RU1:
                // Two points on the vertical axis, then a third jumping diagonally by 2 × DicPoint
                // to the upper right; the following cases vary the direction of the line and of
                // the jump.
                ShowShapPoint(3);
                ShapObjs[0].localPosition = new Vector3(0, -2 * DicPoint, 0);
                ShapObjs[1].localPosition = new Vector3(0, 0, 0);
                ShapObjs[2].localPosition = new Vector3(+2 * DicPoint, 2 * DicPoint, 0);
                break;
            case SymbolType.ShapU2LU1:
                ShowShapPoint(3);
                ShapObjs[0].localPosition = new Vector3(0, -2 * DicPoint, 0);
                ShapObjs[1].localPosition = new Vector3(0, 0, 0);
                ShapObjs[2].localPosition = new Vector3(-2 * DicPoint, 2 * DicPoint, 0);
                break;
            case SymbolType.ShapD2RD1:
                ShowShapPoint(3);
                ShapObjs[0].localPosition = new Vector3(0, 2 * DicPoint, 0);
                ShapObjs[1].localPosition = new Vector3(0, 0, 0);
                ShapObjs[2].localPosition = new Vector3(+2 * DicPoint, -2 * DicPoint, 0);
                break;
            case SymbolType.ShapD2LD1:
                ShowShapPoint(3);
                ShapObjs[0].localPosition = new Vector3(0, 2 * DicPoint, 0);
                ShapObjs[1].localPosition = new Vector3(0, 0, 0);
                ShapObjs[2].localPosition = new Vector3(-2 * DicPoint, -2 * DicPoint, 0);
                break;
            case SymbolType.ShapR2RU1:
                ShowShapPoint(3);
                ShapObjs[0].localPosition = new Vector3(-2 * DicPoint, 0, 0);
                ShapObjs[1].localPosition = new Vector3(0, 0, 0);
                ShapObjs[2].localPosition = new Vector3(2 * DicPoint, 2 * DicPoint, 0);
                break;
            case SymbolType.ShapR2RD1:
                ShowShapPoint(3);
                ShapObjs[0].localPosition = new Vector3(-2 * DicPoint, 0, 0);
                ShapObjs[1].localPosition = new Vector3(0, 0, 0);
                ShapObjs[2].localPosition = new Vector3(2 * DicPoint, -2 * DicPoint, 0);
                break;
            case SymbolType.ShapL2LU1:
                // Here the outlying point is the first entry, at (-2 × DicPoint, 2 × DicPoint),
                // rather than the last.
                ShowShapPoint(3);
                ShapObjs[0].localPosition = new Vector3(-2 * DicPoint, 2 * DicPoint, 0);
                ShapObjs[1].localPosition = new Vector3(0, 0, 0);
                ShapObjs[2].localPosition = new Vector3(2 * DicPoint, 0, 0);
                break;
            case SymbolType.ShapL2LD1:
                ShowShapPoint(3);
                ShapObjs[0].localPosition = new Vector3(-2 * DicPoint, -2 * DicPoint, 0);
                ShapObjs[1].localPosition = new Vector3(0, 0, 0);
                ShapObjs[2].localPosition = new Vector3(2 * DicPoint, 0, 0);
                break;
        }
    }

    /// <summary>
    /// Caps count at four, hides every entry in ShapObjs, then enables the first count entries. A
    /// negative count enables none, and a list shorter than count throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    void ShowShapPoint(int count)
    {
        // Entries beyond the fourth are therefore always left hidden.
        count = Mathf.Min(count, 4);
        foreach (Transform o in ShapObjs)
        {
            o.gameObject.SetActive(false);
        }

        for (int i = 0; i < count; i++)
        {
            ShapObjs[i].gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// ContextMenu adds a Refresh entry to the component's Inspector menu, which runs Go in the
    /// editor.
    /// </summary>
    [ContextMenu("Refresh")]
    public void Go()
    {
        // Works because the value is copied into Refresh's parameter before Clear resets Type to
        // None.
        Refresh(Type);
    }
}
