/*
 * Shows a SymbolType on a UI item, either as a sprite or as up to four point objects laid out in a
 * small pattern, with the ImageRote object shown as well for one range of types. Refresh always
 * starts with Clear, then picks a display mode by where the type falls against Separate6, Shap3R4
 * and MaxCount. Point layouts go through SetPointPos, which calls ShowShapPoint to enable the
 * first N entries of ShapObjs and then sets their local positions in steps of DicPoint. The order
 * of ShapObjs therefore decides which object takes each slot of a pattern. Type is the only state
 * kept between calls, and Clear resets it to None.
 */
using Assets.zScripts;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WinPathItem : MonoBehaviour
{

    /// <summary>
    /// Sprite target for types outside the Separate6..MaxCount span; Clear hides it and empties its
    /// sprite.
    /// </summary>
    public Image ImageSeparate;
    /// <summary>
    /// Shown only for types strictly between Shap3R4 and MaxCount, alongside the point pattern of
    /// the matching base shape.
    /// </summary>
    public GameObject ImageRote;

    /// <summary>
    /// Point objects reused by every pattern; ShowShapPoint indexes them from zero, so patterns
    /// with N points need at least N entries here.
    /// </summary>
    public List<Transform> ShapObjs;


    /// <summary>
    /// Last type applied by Refresh, or None after Clear. It is not read back by this class when
    /// drawing.
    /// </summary>
    public SymbolType Type = SymbolType.None;

    /// <summary>
    /// Half the gap between neighbouring points: points in a row sit 2 * DicPoint apart. With 0.1,
    /// ShapR2 places points at x = -0.1 and 0.1.
    /// </summary>
    public float DicPoint = 0.1f;

    /// <summary>
    /// Redraws the item for a type. The range checks compare the enum's underlying values, so the
    /// declaration order of SymbolType decides which branch a type takes. A type equal to
    /// Separate6, Shap3R4 or MaxCount matches none of the three tests and stays cleared, apart from
    /// Type being set.
    /// </summary>
    public void Refresh(SymbolType type)
    {
        // Clearing first hides the sprite, ImageRote and all points, so each branch below only has
        // to turn on what it needs.
        Clear();
        if (type == SymbolType.None)
            return;
        Type = type;

        // If ResManager.Instance is null, this falls back to a scene object named "ResManager". If
        // that object is also missing, GameObject.Find returns null and GetComponent throws. The
        // same lookup appears in Clear.
        ResManager resMgr = ResManager.Instance ?? GameObject.Find("ResManager").GetComponent<ResManager>();

        // Types before Separate6 or after MaxCount use a sprite whose name is the enum member's
        // name, via Type.ToString().
        if (Type<SymbolType.Separate6 || Type>SymbolType.MaxCount)
        {
            resMgr.SetSprite(ImageSeparate, Type.ToString());
            ImageSeparate.gameObject.SetActive(true);
        }

        // Types strictly between Separate6 and Shap3R4 are drawn as point patterns. A type with no
        // case in SetPointPos shows nothing, because the points were hidden by Clear.
        if (Type > SymbolType.Separate6 && Type < SymbolType.Shap3R4)
            SetPointPos(Type);

        // Types strictly between Shap3R4 and MaxCount show ImageRote and reuse the point layout of
        // the matching base shape.
        if(Type > SymbolType.Shap3R4 && Type < SymbolType.MaxCount)
        {
            ImageRote.SetActive(true);
            // A type in this range that has no case below still shows ImageRote, but no points.
            switch (type) {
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
            

        
    }


    /// <summary>
    /// Resets the item to the empty state. Refresh relies on it to undo the sprite, ImageRote and
    /// point layout left by the previous call.
    /// </summary>
    public void Clear()
    {
        Type = SymbolType.None;
        ImageSeparate.gameObject.SetActive(false);
        ImageRote.SetActive(false);
        ResManager resMgr = ResManager.Instance ?? GameObject.Find("ResManager").GetComponent<ResManager>();
        // Empties the sprite as well as hiding it, so an old sprite does not reappear if the image
        // is later shown again.
        resMgr.SetEmpty(ImageSeparate);
        // A count of 0 makes the loop in ShowShapPoint skip enabling, so every point object ends
        // up inactive.
        ShowShapPoint(0);
    }

    /// <summary>
    /// Enables the required number of points and places them around the item's local origin.
    /// Offsets are multiples of DicPoint on x and y, with z always 0. Types without a case leave
    /// the points exactly as they were. The points a case positions always match the count it
    /// passes to ShowShapPoint.
    /// </summary>
    public void SetPointPos(SymbolType type)
    {
        switch (type) {
            // A single point at the centre.
            case SymbolType.ShapP1:
                ShowShapPoint(1);
                ShapObjs[0].localPosition = new Vector3(0, 0, 0);
                break;

            case SymbolType.ShapR2:
                ShowShapPoint(2);
                ShapObjs[0].localPosition = new Vector3(-DicPoint, 0, 0);
                ShapObjs[1].localPosition = new Vector3(DicPoint, 0, 0);
                break;

            case SymbolType.ShapR3:
                ShowShapPoint(3);
                ShapObjs[0].localPosition = new Vector3(-2 * DicPoint, 0, 0);
                ShapObjs[1].localPosition = new Vector3(0, 0, 0);
                ShapObjs[2].localPosition = new Vector3(2 * DicPoint, 0, 0);
                break;

            // Four points centred on the origin: with DicPoint 0.1, x = -0.3, -0.1, 0.1, 0.3, so
            // each gap is 0.2.
            case SymbolType.ShapR4:
                ShowShapPoint(4);
                ShapObjs[0].localPosition = new Vector3(-3 * DicPoint, 0, 0);
                ShapObjs[1].localPosition = new Vector3(-DicPoint, 0, 0);
                ShapObjs[2].localPosition = new Vector3(DicPoint, 0, 0);
                ShapObjs[3].localPosition = new Vector3(3 * DicPoint, 0, 0);
                break;

            // The vertical cases mirror the horizontal ones on the y axis, for example U2 at y =
            // -0.1 and 0.1 when DicPoint is 0.1.
            case SymbolType.ShapU2:
                ShowShapPoint(2);
                ShapObjs[0].localPosition = new Vector3(0, -DicPoint, 0);
                ShapObjs[1].localPosition = new Vector3(0, DicPoint, 0);
                break;

            case SymbolType.ShapU3:
                ShowShapPoint(3);
                ShapObjs[0].localPosition = new Vector3(0, 2 * DicPoint, 0);
                ShapObjs[1].localPosition = new Vector3(0, 0, 0);
                ShapObjs[2].localPosition = new Vector3(0, -2 * DicPoint, 0);
                break;

            case SymbolType.ShapU4:
                ShowShapPoint(4);
                ShapObjs[0].localPosition = new Vector3(0, 3 * DicPoint, 0);
                ShapObjs[1].localPosition = new Vector3(0, DicPoint, 0);
                ShapObjs[2].localPosition = new Vector3(0, -DicPoint, 0);
                ShapObjs[3].localPosition = new Vector3(0, -3 * DicPoint, 0);
                break;


            // The four corners of a square 2 * DicPoint wide, listed anticlockwise from the bottom
            // left.
            case SymbolType.Shap4Star:
                ShowShapPoint(4);
                ShapObjs[0].localPosition = new Vector3(-DicPoint, -DicPoint, 0);
                ShapObjs[1].localPosition = new Vector3(DicPoint, -DicPoint, 0);
                ShapObjs[2].localPosition = new Vector3(DicPoint, DicPoint, 0);
                ShapObjs[3].localPosition = new Vector3(-DicPoint, DicPoint, 0);
                break;

            case SymbolType.ShapRU1:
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
                // Three corners of that square: top left, bottom left, bottom right.
                ShowShapPoint(3);
                ShapObjs[0].localPosition = new Vector3(-DicPoint, DicPoint, 0);
                ShapObjs[1].localPosition = new Vector3(-DicPoint, -DicPoint, 0);
                ShapObjs[2].localPosition = new Vector3(DicPoint, -DicPoint, 0);
                break;


            case SymbolType.ShapL2D1:
                ShowShapPoint(3);
                ShapObjs[0].localPosition = new Vector3(-DicPoint, -DicPoint, 0);
                ShapObjs[1].localPosition = new Vector3(-DicPoint, DicPoint, 0);
                ShapObjs[2].localPosition = new Vector3(DicPoint, DicPoint, 0);
                break;

            case SymbolType.ShapR2D1:
                ShowShapPoint(3);
                ShapObjs[0].localPosition = new Vector3(-DicPoint, DicPoint, 0);
                ShapObjs[1].localPosition = new Vector3(DicPoint, DicPoint, 0);
                ShapObjs[2].localPosition = new Vector3(DicPoint, -DicPoint, 0);
                break;

            case SymbolType.ShapR2U1:
                ShowShapPoint(3);
                ShapObjs[0].localPosition = new Vector3(-DicPoint, -DicPoint, 0);
                ShapObjs[1].localPosition = new Vector3(DicPoint, -DicPoint, 0);
                ShapObjs[2].localPosition = new Vector3(DicPoint, DicPoint, 0);
                break;

            // With DicPoint 0.1, a column at x = -0.1 with y = 0.2, 0, -0.2, plus a fourth point
            // at (0.1, -0.2) beside the bottom one.
            case SymbolType.ShapD3R1:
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
                ShapObjs[3].localPosition = new Vector3(-DicPoint,-2 * DicPoint, 0);
                break;

            // Three points along y = -DicPoint, plus one raised to y = +DicPoint above the right
            // end.
            case SymbolType.ShapR3U1:
                ShowShapPoint(4);
                ShapObjs[0].localPosition = new Vector3(-2*DicPoint, -DicPoint, 0);
                ShapObjs[1].localPosition = new Vector3(0 * DicPoint, -DicPoint, 0);
                ShapObjs[2].localPosition = new Vector3(2*DicPoint, -DicPoint, 0);
                ShapObjs[3].localPosition = new Vector3(2 * DicPoint, DicPoint, 0);
                break;

            case SymbolType.ShapR3D1:
                ShowShapPoint(4);
                ShapObjs[0].localPosition = new Vector3(-2 * DicPoint, DicPoint, 0);
                ShapObjs[1].localPosition = new Vector3(0 * DicPoint, DicPoint, 0);
                ShapObjs[2].localPosition = new Vector3(2 * DicPoint, DicPoint, 0);
                ShapObjs[3].localPosition = new Vector3(2 * DicPoint, -DicPoint, 0);
                break;

            case SymbolType.ShapL3D1:
                ShowShapPoint(4);
                ShapObjs[0].localPosition = new Vector3(-2 * DicPoint,-DicPoint, 0);
                ShapObjs[1].localPosition = new Vector3(-2 * DicPoint, DicPoint, 0);
                ShapObjs[2].localPosition = new Vector3(0 * DicPoint, DicPoint, 0);
                ShapObjs[3].localPosition = new Vector3(2 * DicPoint, DicPoint, 0);
                break;

            case SymbolType.ShapL3U1:
                ShowShapPoint(4);
                ShapObjs[0].localPosition = new Vector3(-2 * DicPoint, DicPoint, 0);
                ShapObjs[1].localPosition = new Vector3(-2 * DicPoint, -DicPoint, 0);
                ShapObjs[2].localPosition = new Vector3(0 * DicPoint, -DicPoint, 0);
                ShapObjs[3].localPosition = new Vector3(2 * DicPoint, -DicPoint, 0);
                break;

            case SymbolType.ShapU3R1:
                ShowShapPoint(4);
                ShapObjs[0].localPosition = new Vector3(-DicPoint, -2*DicPoint, 0);
                ShapObjs[1].localPosition = new Vector3(-DicPoint, 0, 0);
                ShapObjs[2].localPosition = new Vector3(-DicPoint, 2*DicPoint, 0);
                ShapObjs[3].localPosition = new Vector3(DicPoint,2*DicPoint, 0);
                break;

            case SymbolType.ShapU3L1:
                ShowShapPoint(4);
                ShapObjs[0].localPosition = new Vector3(-DicPoint, 2*DicPoint, 0);
                ShapObjs[1].localPosition = new Vector3(DicPoint, 2*DicPoint, 0);
                ShapObjs[2].localPosition = new Vector3(DicPoint, 0, 0);
                ShapObjs[3].localPosition = new Vector3(DicPoint, -2 * DicPoint, 0);
                break;

            // With DicPoint 0.1: (-0.2, -0.1), (0, 0.1), (0.2, -0.1), so the middle point is
            // raised above both ends.
            case SymbolType.ShapRU1RD1:
                ShowShapPoint(3);
                ShapObjs[0].localPosition = new Vector3(-2*DicPoint, -DicPoint, 0);
                ShapObjs[1].localPosition = new Vector3(0*DicPoint, DicPoint, 0);
                ShapObjs[2].localPosition = new Vector3(2*DicPoint, -DicPoint, 0);
                break;

            case SymbolType.ShapRD1RU1:
                ShowShapPoint(3);
                ShapObjs[0].localPosition = new Vector3(-2 * DicPoint, DicPoint, 0);
                ShapObjs[1].localPosition = new Vector3(0 * DicPoint, -DicPoint, 0);
                ShapObjs[2].localPosition = new Vector3(2 * DicPoint, DicPoint, 0);
                break;

            // The middle point is shifted right to x = DicPoint, between two points at x =
            // -DicPoint that sit 4 * DicPoint apart vertically.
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
                ShapObjs[2].localPosition = new Vector3(DicPoint, +2 * DicPoint, 0);
                break;

            // With DicPoint 0.1: (0, -0.2), (0, 0), (0.2, 0.2). Two points run up the centre line
            // and the third steps diagonally up and right.
            case SymbolType.ShapU2RU1:
                ShowShapPoint(3);
                ShapObjs[0].localPosition = new Vector3(0, -2 * DicPoint, 0);
                ShapObjs[1].localPosition = new Vector3(0, 0, 0);
                ShapObjs[2].localPosition = new Vector3(2 * DicPoint, 2 * DicPoint, 0);
                break;

            case SymbolType.ShapU2LU1:
                ShowShapPoint(3);
                ShapObjs[0].localPosition = new Vector3(0, -2 * DicPoint, 0);
                ShapObjs[1].localPosition = new Vector3(0, 0, 0);
                ShapObjs[2].localPosition = new Vector3(-2 * DicPoint, 2*DicPoint, 0);
                break;

            case SymbolType.ShapD2RD1:
                ShowShapPoint(3);
                ShapObjs[0].localPosition = new Vector3(0, 2 * DicPoint, 0);
                ShapObjs[1].localPosition = new Vector3(0, 0, 0);
                ShapObjs[2].localPosition = new Vector3(2 * DicPoint, -2*DicPoint, 0);
                break;

            case SymbolType.ShapD2LD1:
                ShowShapPoint(3);
                ShapObjs[0].localPosition = new Vector3(0, 2 * DicPoint, 0);
                ShapObjs[1].localPosition = new Vector3(0, 0, 0);
                ShapObjs[2].localPosition = new Vector3(-2 * DicPoint, -2*DicPoint, 0);
                break;

            // Two points along y = 0, with the third stepping diagonally up from the right end to
            // (2 * DicPoint, 2 * DicPoint).
            case SymbolType.ShapR2RU1:
                ShowShapPoint(3);
                ShapObjs[0].localPosition = new Vector3(-2 * DicPoint, 0, 0);
                ShapObjs[1].localPosition = new Vector3(0, 0 , 0);
                ShapObjs[2].localPosition = new Vector3(2 * DicPoint,2*DicPoint, 0);
                break;

            case SymbolType.ShapR2RD1:
                ShowShapPoint(3);
                ShapObjs[0].localPosition = new Vector3(-2 * DicPoint, 0, 0);
                ShapObjs[1].localPosition = new Vector3(0, 0, 0);
                ShapObjs[2].localPosition = new Vector3(2 * DicPoint,-2 * DicPoint, 0);
                break;

            // The origin and a point to its right, with the first point raised diagonally at (-2 *
            // DicPoint, 2 * DicPoint).
            case SymbolType.ShapL2LU1:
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
    /// Makes exactly the first count entries of ShapObjs active and all others inactive.
    /// SetPointPos calls it before positioning, so only visible objects are moved.
    /// </summary>
    void ShowShapPoint(int count)
    {
        // Caps the count at four, the most any pattern uses. A count above the number of entries
        // in ShapObjs still makes the indexer throw.
        count = Mathf.Min(count, 4);
        // Every object is hidden first, so a smaller count than the previous call leaves no stray
        // points visible.
        foreach (Transform obj in ShapObjs) obj.gameObject.SetActive(false);

        // Enables by index from zero. This is why pattern cases write ShapObjs[0] upward and never
        // skip an index.
        for (int i = 0; i < count; i++) ShapObjs[i].gameObject.SetActive(true);

        
    }
}
