/*
 * A UI slot in an editor palette that shows one rune from a list chosen by BuildType, lets the
 * player cycle through that list by clicking, and lets them drag the current rune onto a board
 * blank. Refreh fills the list and assigns its first entry through the SymbolType setter. The
 * setter redraws the slot as a sprite icon or as a pattern of up to four dots, placed by
 * SetPointPos and shown by ShowShapPoint. A drag activates the shared DragTarget proxy, copies the
 * rune into its BlankDragItem and moves it under the pointer. On release the proxy drops the rune
 * onto the blank it overlaps, and EditorView then recounts runes. Free and the purchase flags gate
 * clicking, tapping and dragging, and OnTap gives feedback for locked or unpurchased slots.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System;
using Assets.zScripts;

/// <summary>
/// Implements Unity's three drag interfaces, so the EventSystem calls OnBeginDrag, OnDrag and
/// OnEndDrag in that order for a drag that starts on this object.
/// </summary>
public class BlankBuildSlot : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    /// <summary>
    /// Selects which list of SymbolType values Refreh loads; a value with no case in Refreh leaves
    /// the list empty.
    /// </summary>
    public BuildType BuildType;
    /// <summary>
    /// NeedPurchase with a false HasPurchase blocks taps and drags, but cycling by click checks
    /// only Free.
    /// </summary>
    public bool NeedPurchase;
    public bool HasPurchase;

    public RectTransform DragTarget;
    public Image Icon;
    /// <summary>
    /// Dot markers for shape runes; four-dot shapes write indices 0 to 3, so the list needs at
    /// least four entries, and ShowShapPoint never shows more than four.
    /// </summary>
    public List<Transform> ShapObjs;
    public GameObject ImageLock;
    public GameObject ImageNeedBuy;
    /// <summary>
    /// Marker shown only for the rotating shape runes handled in the SymbolType setter.
    /// </summary>
    public GameObject ImageRote;
    public int Index;

    const float PointCell = 10;   // 如果要自定义点阵的格子，要修改这个值
    /// <summary>
    /// Position in _mySymbolType of the rune currently shown; Refreh resets it to 0 and OnClick
    /// advances it with wraparound.
    /// </summary>
    private int _curIndex;
    /// <summary>
    /// Canvas RectTransform cached in Start; SetDraggedPosition projects pointer positions onto its
    /// plane.
    /// </summary>
    private RectTransform _canvas;
    /// <summary>
    /// Runes this slot cycles through; it stays null until Refreh runs, so OnClick needs Refreh
    /// first.
    /// </summary>
    private List<SymbolType> _mySymbolType;
    /// <summary>
    /// Serialized so the lock state can be set in the Inspector; setting the field this way does
    /// not touch ImageLock, only the Free setter does.
    /// </summary>
    [SerializeField]
    private bool _free;
    public bool Free
    {
        get
        {
            return _free;
        }
        set
        {
            _free = value;
            // The lock image is the inverse of Free: setting Free true hides it and false shows
            // it.
            ImageLock.SetActive(!value);
        }
    }

    private SymbolType _symbolType;
    public SymbolType SymbolType
    {
        get
        {
            return _symbolType;
        }
        set
        {
            _symbolType = value;
            // None is stored but returns before any redraw, so the slot keeps whatever icon and
            // dots the previous value drew.
            if (value == SymbolType.None)
            {
                return;
            }
            // Falls back to finding a GameObject named ResManager when ResManager.Instance is
            // null.
            ResManager resManager = ResManager.Instance ?? GameObject.Find("ResManager").GetComponent<ResManager>();
            // Resets to a blank state first (all dots hidden, icon emptied, rotate marker hidden),
            // so each branch below only turns on what its type needs.
            ShowShapPoint(0);
            resManager.SetEmpty(Icon);
            ImageRote.SetActive(false);
            // The three range tests rely on the enum's declared order, with Separate6, Shap3R4 and
            // MaxCount as dividers. Values before Separate6 or after MaxCount get a sprite looked
            // up by the enum name. A value equal to a divider matches no branch and stays blank.
            if (value < SymbolType.Separate6 || value > SymbolType.MaxCount)
            {
                resManager.SetSprite(Icon, value.ToString());
            }
            // Plain shape runes lie strictly between Separate6 and Shap3R4 and are drawn as dots
            // only, leaving the icon empty.
            if (value > SymbolType.Separate6 && value < SymbolType.Shap3R4)
            {
                SetPointPos(value);
            }
            // Rotating runes lie strictly between Shap3R4 and MaxCount; each shows the rotate
            // marker and borrows the dot layout of its base shape, e.g. ShapRote_D3R1 draws
            // ShapD3R1. A value in this range with no case below shows the marker with no dots.
            if (value > SymbolType.Shap3R4 && value < SymbolType.MaxCount)
            {
                ImageRote.SetActive(true);
                switch (value)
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
        }
    }

    void Awake()
    {
        // Click cycles the rune and pointer-down plays feedback; both go through
        // EventTriggerListener on this GameObject, separately from the drag interfaces.
        EventTriggerListener.Get(this.gameObject).onClick = OnClick;
        EventTriggerListener.Get(this.gameObject).onDown = OnTap;
    }

    // Use this for initialization
    void Start()
    {
        // Cached once here; a drag arriving before Start would find _canvas null.
        _canvas = GetComponentInParent<Canvas>().GetComponent<RectTransform>();
    }

    /// <summary>
    /// Lays out the dots for one shape. Each case shows N markers through ShowShapPoint, then
    /// places markers 0 to N-1 at multiples of PointCell from the slot centre, with x to the right
    /// and y up in local space. Types with no case leave the markers as they were, which after the
    /// setter's reset means none are shown.
    /// </summary>
    public void SetPointPos(SymbolType type)
    {
        switch (type)
        {
            case SymbolType.ShapP1:
                ShowShapPoint(1);
                ShapObjs[0].localPosition = new Vector3(0, 0, 0);
                break;
            case SymbolType.ShapR2:
                ShowShapPoint(2);
                ShapObjs[0].localPosition = new Vector3(-PointCell, 0, 0);
                ShapObjs[1].localPosition = new Vector3(PointCell, 0, 0);
                break;
            // Neighbouring dots are 2*PointCell apart; with PointCell 10 the three dots sit at x =
            // -20, 0 and 20.
            case SymbolType.ShapR3:
                ShowShapPoint(3);
                ShapObjs[0].localPosition = new Vector3(-2 * PointCell, 0, 0);
                ShapObjs[1].localPosition = new Vector3(0, 0, 0);
                ShapObjs[2].localPosition = new Vector3(2 * PointCell, 0, 0);
                break;
            // Even counts are centred by using odd multiples: four dots at x = -30, -10, 10 and
            // 30, still 20 apart.
            case SymbolType.ShapR4:
                ShowShapPoint(4);
                ShapObjs[0].localPosition = new Vector3(-3 * PointCell, 0, 0);
                ShapObjs[1].localPosition = new Vector3(-PointCell, 0, 0);
                ShapObjs[2].localPosition = new Vector3(PointCell, 0, 0);
                ShapObjs[3].localPosition = new Vector3(3 * PointCell, 0, 0);
                break;
            case SymbolType.ShapU2:
                ShowShapPoint(2);
                ShapObjs[0].localPosition = new Vector3(0, -PointCell, 0);
                ShapObjs[1].localPosition = new Vector3(0, PointCell, 0);
                break;
            case SymbolType.ShapU3:
                ShowShapPoint(3);
                ShapObjs[0].localPosition = new Vector3(0, 2 * PointCell, 0);
                ShapObjs[1].localPosition = new Vector3(0, 0, 0);
                ShapObjs[2].localPosition = new Vector3(0, -2 * PointCell, 0);
                break;
            case SymbolType.ShapU4:
                ShowShapPoint(4);
                ShapObjs[0].localPosition = new Vector3(0, 3 * PointCell, 0);
                ShapObjs[1].localPosition = new Vector3(0, PointCell, 0);
                ShapObjs[2].localPosition = new Vector3(0, -PointCell, 0);
                ShapObjs[3].localPosition = new Vector3(0, -3 * PointCell, 0);
                break;
            // The four corners of a square, ±PointCell on each axis, listed counter-clockwise from
            // the bottom left.
            case SymbolType.Shap4Star:
                ShowShapPoint(4);
                ShapObjs[0].localPosition = new Vector3(-PointCell, -PointCell, 0);
                ShapObjs[1].localPosition = new Vector3(PointCell, -PointCell, 0);
                ShapObjs[2].localPosition = new Vector3(PointCell, PointCell, 0);
                ShapObjs[3].localPosition = new Vector3(-PointCell, PointCell, 0);
                break;
            case SymbolType.ShapRU1:
                ShowShapPoint(2);
                ShapObjs[0].localPosition = new Vector3(-PointCell, -PointCell, 0);
                ShapObjs[1].localPosition = new Vector3(PointCell, PointCell, 0);
                break;
            case SymbolType.ShapLU1:
                ShowShapPoint(2);
                ShapObjs[0].localPosition = new Vector3(PointCell, -PointCell, 0);
                ShapObjs[1].localPosition = new Vector3(-PointCell, PointCell, 0);
                break;
            // The three-dot corner shapes use ±PointCell, so they fit a 2x2 box: here top-left,
            // bottom-left and bottom-right.
            case SymbolType.ShapL2U1:
                ShowShapPoint(3);
                ShapObjs[0].localPosition = new Vector3(-PointCell, PointCell, 0);
                ShapObjs[1].localPosition = new Vector3(-PointCell, -PointCell, 0);
                ShapObjs[2].localPosition = new Vector3(PointCell, -PointCell, 0);
                break;
            case SymbolType.ShapL2D1:
                ShowShapPoint(3);
                ShapObjs[0].localPosition = new Vector3(-PointCell, -PointCell, 0);
                ShapObjs[1].localPosition = new Vector3(-PointCell, PointCell, 0);
                ShapObjs[2].localPosition = new Vector3(PointCell, PointCell, 0);
                break;
            case SymbolType.ShapR2D1:
                ShowShapPoint(3);
                ShapObjs[0].localPosition = new Vector3(-PointCell, PointCell, 0);
                ShapObjs[1].localPosition = new Vector3(PointCell, PointCell, 0);
                ShapObjs[2].localPosition = new Vector3(PointCell, -PointCell, 0);
                break;
            case SymbolType.ShapR2U1:
                ShowShapPoint(3);
                ShapObjs[0].localPosition = new Vector3(-PointCell, -PointCell, 0);
                ShapObjs[1].localPosition = new Vector3(+PointCell, -PointCell, 0);
                ShapObjs[2].localPosition = new Vector3(PointCell, PointCell, 0);
                break;
            // The four-dot shapes use 2*PointCell steps in a 3x3 box. With PointCell 10 this gives
            // a column at x = 0 for y = 20, 0, -20 and a foot at (20, -20).
            case SymbolType.ShapD3R1:
                ShowShapPoint(4);
                ShapObjs[0].localPosition = new Vector3(0, 2 * PointCell, 0);
                ShapObjs[1].localPosition = new Vector3(0, 0, 0);
                ShapObjs[2].localPosition = new Vector3(0, -2 * PointCell, 0);
                ShapObjs[3].localPosition = new Vector3(2 * PointCell, -2 * PointCell, 0);
                break;
            case SymbolType.ShapD3L1:
                ShowShapPoint(4);
                ShapObjs[0].localPosition = new Vector3(0, 2 * PointCell, 0);
                ShapObjs[1].localPosition = new Vector3(0, 0, 0);
                ShapObjs[2].localPosition = new Vector3(0, -2 * PointCell, 0);
                ShapObjs[3].localPosition = new Vector3(-2 * PointCell, -2 * PointCell, 0);
                break;
            case SymbolType.ShapR3U1:
                ShowShapPoint(4);
                ShapObjs[0].localPosition = new Vector3(-2 * PointCell, 0, 0);
                ShapObjs[1].localPosition = new Vector3(0, 0, 0);
                ShapObjs[2].localPosition = new Vector3(2 * PointCell, 0, 0);
                ShapObjs[3].localPosition = new Vector3(2 * PointCell, 2 * PointCell, 0);
                break;
            case SymbolType.ShapR3D1:
                ShowShapPoint(4);
                ShapObjs[0].localPosition = new Vector3(-2 * PointCell, 0, 0);
                ShapObjs[1].localPosition = new Vector3(0, 0, 0);
                ShapObjs[2].localPosition = new Vector3(2 * PointCell, 0, 0);
                ShapObjs[3].localPosition = new Vector3(2 * PointCell, - 2 * PointCell, 0);
                break;
            case SymbolType.ShapL3D1:
                ShowShapPoint(4);
                ShapObjs[0].localPosition = new Vector3(-2 * PointCell, -2 * PointCell, 0);
                ShapObjs[1].localPosition = new Vector3(-2 * PointCell, 0, 0);
                ShapObjs[2].localPosition = new Vector3(0, 0, 0);
                ShapObjs[3].localPosition = new Vector3(2 * PointCell, 0, 0);
                break;
            case SymbolType.ShapL3U1:
                ShowShapPoint(4);
                ShapObjs[0].localPosition = new Vector3(-2 * PointCell, 2 * PointCell, 0);
                ShapObjs[1].localPosition = new Vector3(-2 * PointCell, 0, 0);
                ShapObjs[2].localPosition = new Vector3(0, 0, 0);
                ShapObjs[3].localPosition = new Vector3(2 * PointCell, 0, 0);
                break;
            case SymbolType.ShapU3R1:
                ShowShapPoint(4);
                ShapObjs[0].localPosition = new Vector3(0, -2 * PointCell, 0);
                ShapObjs[1].localPosition = new Vector3(0, 0, 0);
                ShapObjs[2].localPosition = new Vector3(0, 2 * PointCell, 0);
                ShapObjs[3].localPosition = new Vector3(2 * PointCell, 2 * PointCell, 0);
                break;
            case SymbolType.ShapU3L1:
                ShowShapPoint(4);
                ShapObjs[0].localPosition = new Vector3(-2 * PointCell, 2 * PointCell, 0);
                ShapObjs[1].localPosition = new Vector3(0, 2 * PointCell, 0);
                ShapObjs[2].localPosition = new Vector3(0, 0, 0);
                ShapObjs[3].localPosition = new Vector3(0, -2 * PointCell, 0);
                break;
            // A zigzag of three dots: the outer dots sit at ±2*PointCell horizontally and
            // -PointCell vertically, and the middle dot is raised to +PointCell.
            case SymbolType.ShapRU1RD1:
                ShowShapPoint(3);
                ShapObjs[0].localPosition = new Vector3(-2 * PointCell, -PointCell, 0);
                ShapObjs[1].localPosition = new Vector3(0, PointCell, 0);
                ShapObjs[2].localPosition = new Vector3(2 * PointCell, -PointCell, 0);
                break;
            case SymbolType.ShapRD1RU1:
                ShowShapPoint(3);
                ShapObjs[0].localPosition = new Vector3(-2 * PointCell, PointCell, 0);
                ShapObjs[1].localPosition = new Vector3(0, -PointCell, 0);
                ShapObjs[2].localPosition = new Vector3(2 * PointCell, PointCell, 0);
                break;
            case SymbolType.ShapRU1LU1:
                ShowShapPoint(3);
                ShapObjs[0].localPosition = new Vector3(-PointCell, 2 * PointCell, 0);
                ShapObjs[1].localPosition = new Vector3(PointCell, 0, 0);
                ShapObjs[2].localPosition = new Vector3(-PointCell, -2 * PointCell, 0);
                break;
            case SymbolType.ShapLU1RU1:
                ShowShapPoint(3);
                ShapObjs[0].localPosition = new Vector3(PointCell, -2 * PointCell, 0);
                ShapObjs[1].localPosition = new Vector3(-PointCell, 0, 0);
                ShapObjs[2].localPosition = new Vector3(PointCell, 2 * PointCell, 0);
                break;
            // Two vertical dots plus a diagonal third two steps right and up: (0,-20), (0,0),
            // (20,20) with PointCell 10.
            case SymbolType.ShapU2RU1:
                ShowShapPoint(3);
                ShapObjs[0].localPosition = new Vector3(0, -2 * PointCell, 0);
                ShapObjs[1].localPosition = new Vector3(0, 0, 0);
                ShapObjs[2].localPosition = new Vector3(2 * PointCell, 2 * PointCell, 0);
                break;
            case SymbolType.ShapU2LU1:
                ShowShapPoint(3);
                ShapObjs[0].localPosition = new Vector3(0, -2 * PointCell, 0);
                ShapObjs[1].localPosition = new Vector3(0, 0, 0);
                ShapObjs[2].localPosition = new Vector3(-2 * PointCell, 2 * PointCell, 0);
                break;
            case SymbolType.ShapD2RD1:
                ShowShapPoint(3);
                ShapObjs[0].localPosition = new Vector3(0, 2 * PointCell, 0);
                ShapObjs[1].localPosition = new Vector3(0, 0, 0);
                ShapObjs[2].localPosition = new Vector3(2 * PointCell, -2 * PointCell, 0);
                break;
            case SymbolType.ShapD2LD1:
                ShowShapPoint(3);
                ShapObjs[0].localPosition = new Vector3(0, 2 * PointCell, 0);
                ShapObjs[1].localPosition = new Vector3(0, 0, 0);
                ShapObjs[2].localPosition = new Vector3(-2 * PointCell, -2 * PointCell, 0);
                break;
            case SymbolType.ShapR2RU1:
                ShowShapPoint(3);
                ShapObjs[0].localPosition = new Vector3(-2 * PointCell, 0, 0);
                ShapObjs[1].localPosition = new Vector3(0, 0, 0);
                ShapObjs[2].localPosition = new Vector3(2 * PointCell, 2 * PointCell, 0);
                break;
            case SymbolType.ShapR2RD1:
                ShowShapPoint(3);
                ShapObjs[0].localPosition = new Vector3(-2 * PointCell, 0, 0);
                ShapObjs[1].localPosition = new Vector3(0, 0, 0);
                ShapObjs[2].localPosition = new Vector3(2 * PointCell, -2 * PointCell, 0);
                break;
            case SymbolType.ShapL2LU1:
                ShowShapPoint(3);
                ShapObjs[0].localPosition = new Vector3(-2 * PointCell, 2 * PointCell, 0);
                ShapObjs[1].localPosition = new Vector3(0, 0, 0);
                ShapObjs[2].localPosition = new Vector3(2 * PointCell, 0, 0);
                break;
            case SymbolType.ShapL2LD1:
                ShowShapPoint(3);
                ShapObjs[0].localPosition = new Vector3(-2 * PointCell, -2 * PointCell, 0);
                ShapObjs[1].localPosition = new Vector3(0, 0, 0);
                ShapObjs[2].localPosition = new Vector3(2 * PointCell, 0, 0);
                break;
        }
    }

    /// <summary>
    /// Hides every marker, then shows the first count of them. Count is capped at 4, and 0 hides
    /// all. ShapObjs needs at least that many entries.
    /// </summary>
    private void ShowShapPoint(int count)
    {
        count = Mathf.Min(count, 4);
        foreach (var o in ShapObjs)
            o.gameObject.SetActive(false);
        for (int i = 0; i < count; i++)
            ShapObjs[i].gameObject.SetActive(true);
    }

    /// <summary>
    /// Rebuilds the cycle list from BuildType, then shows its first entry through the SymbolType
    /// setter so the icon and dots redraw.
    /// </summary>
    public void Refreh()
    {
        _mySymbolType = new List<SymbolType>();
        switch (BuildType)
        {
            case BuildType.Separate:
                _mySymbolType.Add(SymbolType.Sun);
                _mySymbolType.Add(SymbolType.Moon);
                _mySymbolType.Add(SymbolType.Star);
                _mySymbolType.Add(SymbolType.SunDark);
                _mySymbolType.Add(SymbolType.MoonDark);
                _mySymbolType.Add(SymbolType.StarDark);
                break;
            case BuildType.VeAndHori:
                _mySymbolType.Add(SymbolType.ShapP1);
                _mySymbolType.Add(SymbolType.ShapR2);
                _mySymbolType.Add(SymbolType.ShapR3);
                _mySymbolType.Add(SymbolType.ShapR4);
                _mySymbolType.Add(SymbolType.ShapU2);
                _mySymbolType.Add(SymbolType.ShapU3);
                _mySymbolType.Add(SymbolType.ShapU4);
                break;
            case BuildType.L2D1:
                _mySymbolType.Add(SymbolType.ShapLU1);
                _mySymbolType.Add(SymbolType.ShapRU1);
                _mySymbolType.Add(SymbolType.Shap4Star);
                _mySymbolType.Add(SymbolType.ShapL2U1);
                _mySymbolType.Add(SymbolType.ShapL2D1);
                _mySymbolType.Add(SymbolType.ShapR2D1);
                _mySymbolType.Add(SymbolType.ShapR2U1);
                break;
            case BuildType.D3R1:
                _mySymbolType.Add(SymbolType.ShapD3R1);
                _mySymbolType.Add(SymbolType.ShapL3D1);
                _mySymbolType.Add(SymbolType.ShapR3U1);
                _mySymbolType.Add(SymbolType.ShapU3L1);

                _mySymbolType.Add(SymbolType.ShapD3L1);
                _mySymbolType.Add(SymbolType.ShapL3U1);
                _mySymbolType.Add(SymbolType.ShapU3R1);
                _mySymbolType.Add(SymbolType.ShapR3D1);
                break;
            case BuildType.U2RU1:
                _mySymbolType.Add(SymbolType.ShapRU1RD1);
                _mySymbolType.Add(SymbolType.ShapRD1RU1);
                _mySymbolType.Add(SymbolType.ShapRU1LU1);
                _mySymbolType.Add(SymbolType.ShapLU1RU1);

                _mySymbolType.Add(SymbolType.ShapU2RU1);
                _mySymbolType.Add(SymbolType.ShapR2RD1);
                _mySymbolType.Add(SymbolType.ShapD2LD1);
                _mySymbolType.Add(SymbolType.ShapL2LU1);

                _mySymbolType.Add(SymbolType.ShapU2LU1);
                _mySymbolType.Add(SymbolType.ShapR2RU1);
                _mySymbolType.Add(SymbolType.ShapD2RD1);
                _mySymbolType.Add(SymbolType.ShapL2LD1);
                break;
            // Only rotating variants; the setter draws each one with its base shape's dots plus
            // ImageRote.
            case BuildType.Rote:
                _mySymbolType.Add(SymbolType.ShapRote_L2U1);
                _mySymbolType.Add(SymbolType.ShapRote_D3R1);
                _mySymbolType.Add(SymbolType.ShapRote_D3L1);
                _mySymbolType.Add(SymbolType.ShapRote_RU1RD1);
                _mySymbolType.Add(SymbolType.ShapRote_U2RU1);
                _mySymbolType.Add(SymbolType.ShapRote_U2LU1);
                break;
            case BuildType.Specail1:
                _mySymbolType.Add(SymbolType.ShapCopy);
                _mySymbolType.Add(SymbolType.NeedOdd);
                _mySymbolType.Add(SymbolType.IgnorNeedPoint);
                break;
            case BuildType.Specail2:
                _mySymbolType.Add(SymbolType.MissSelf);
                _mySymbolType.Add(SymbolType.NearDisable);
                break;
            case BuildType.Specail3:
                _mySymbolType.Add(SymbolType.ShapSub);
                break;
            case BuildType.Specail4:
                _mySymbolType.Add(SymbolType.DisableAnyPoint);
                break;
        }
        // A BuildType with no case above leaves the list empty, and the [0] read on the next line
        // then throws.
        _curIndex = 0;
        SymbolType = _mySymbolType[0];
    }

    /// <summary>
    /// Advances to the next rune, wrapping to the start; with six runes, index 5 becomes 6, equals
    /// Count and resets to 0. Only Free is checked here, not purchase state.
    /// </summary>
    private void OnClick(GameObject obj)
    {
        if(!Free)
            return;
        _curIndex++;
        if (_curIndex == _mySymbolType.Count)
            _curIndex = 0;
        SymbolType = _mySymbolType[_curIndex];
    }
    /// <summary>
    /// Unpurchased shop runes are checked first, so they show the shop message even when also
    /// locked. A locked slot then warns, and a free one plays the tap sound.
    /// </summary>
    private void OnTap(GameObject obj)
    {
        if(NeedPurchase && !HasPurchase)
        {
            TipsView.Instance.ShowFloatText("该符文只能从商店中获得");
            AudioController.Play("Warning");
            return;
        }
        if (!Free)
        {
            AudioController.Play("Warning");
            // The first five slots only warn; slot Index is freed by RuneLimit[Index - 5].
            if (Index < 5)
                return;

            // For example, Index 7 reads RuneLimit[2] and passes it to the stage tip.
            var curNeed = EditorView.Instance.RuneLimit[Index - 5];
            TipsView.Instance.ShowFloatStage(curNeed);
            return;
        }
        AudioController.Play("Tapbutton");

    }

    /// <summary>
    /// Shows the shared DragTarget proxy and copies the current rune into its BlankDragItem, so the
    /// proxy displays this rune and later drops it. Each drag callback repeats the same Free and
    /// purchase gates.
    /// </summary>
    public void OnBeginDrag(PointerEventData eventData)
    {
        if (!Free)
            return;
        if (NeedPurchase && !HasPurchase)
            return;
        DragTarget.gameObject.SetActive(true);
        var blankDragItem = DragTarget.GetComponent<BlankDragItem>();
        blankDragItem.SymbolType = SymbolType;
        blankDragItem.SetSymbol();
    }

    public void OnDrag(PointerEventData data)
    {
        if (!Free)
            return;
        if (NeedPurchase && !HasPurchase)
            return;
        SetDraggedPosition(data);
    }

    /// <summary>
    /// Projects the pointer's screen position onto the canvas plane using the press camera; if the
    /// projection fails, the proxy keeps its last position.
    /// </summary>
    private void SetDraggedPosition(PointerEventData data)
    {
        Vector3 globalMousePos;
        if (RectTransformUtility.ScreenPointToWorldPointInRectangle(_canvas, data.position, data.pressEventCamera, out globalMousePos))
        {
            DragTarget.position = globalMousePos;
        }
    }

    /// <summary>
    /// Drops the rune first, then hides the proxy and recounts, so CountRune sees the blank's new
    /// rune. SetBlankTarget does nothing when the proxy overlaps no blank.
    /// </summary>
    public void OnEndDrag(PointerEventData eventData)
    {
        if (!Free)
            return;
        if (NeedPurchase && !HasPurchase)
            return;
        var blankDragItem = DragTarget.GetComponent<BlankDragItem>();
        blankDragItem.SetBlankTarget();
        DragTarget.gameObject.SetActive(false);

        EditorView.Instance.CountRune();
    }

    /// <summary>
    /// Unlocks the slot through Free, which also hides ImageLock, and shows the purchase badge only
    /// when HasPurchase is false. Taps and drags stay blocked by the NeedPurchase check until
    /// HasPurchase is true.
    /// </summary>
    public void SetPruchaseInfo()
    {
        ImageLock.SetActive(false);
        Free = true;
        if (HasPurchase)
        {
            ImageNeedBuy.SetActive(false);
        }
        else
        {
            ImageNeedBuy.SetActive(true);
        }
    }
}
