/*
 * A board cell that holds a symbol, draws it with one of two sprites and reacts to touches. While
 * enabled it listens to LeanTouch presses and releases. A press raycasts against 2D colliders; if
 * this cell was hit, build mode removes its symbol, and otherwise the symbol's tip shows until the
 * same finger lifts. Clear resets the cell and then calls SetSymbol to redraw it, while Warning,
 * ShowDragOverTip and GoWinTip drive feedback and GetMyArea lists surrounding table positions.
 */
using UnityEngine;
using DG.Tweening;
using Assets.zScripts;
using Lean;

public class Blank : MonoBehaviour
{

    public SpriteRenderer Image;
    public SpriteRenderer ImageSpe;
    public SpriteRenderer ImageWarning;
    public SpriteRenderer ImageWinTip;
    public SymbolType SymbolType = SymbolType.None;
    public int Area;
    public Vector2 PosXy;
    public Vector2 PosAtTableXy;
    public Vector2[] MyArea;
    public bool BeDisable;

    /// <summary>
    /// As a bit mask, -5 has every bit set except bit 2, so the raycast skips colliders on layer 2
    /// only.
    /// </summary>
    public LayerMask LayerMask = -5;
    public SymbolItem SymbolItem;

    /// <summary>
    /// Set on a press in play mode and compared on release, so only the finger that pressed this
    /// cell closes its tip.
    /// </summary>
    protected LeanFinger DraggingFinger;

    void Start()
    {
    }


    public virtual void OnEnable()
    {
        // LeanTouch events are static, so handlers are removed in OnDisable to stop disabled or
        // destroyed cells from reacting.
        LeanTouch.OnFingerDown += OnFingerDown;
        LeanTouch.OnFingerUp += OnFingerUp;
    }

    public virtual void OnDisable()
    {
        LeanTouch.OnFingerDown -= OnFingerDown;
        LeanTouch.OnFingerUp -= OnFingerUp;
    }

    void OnFingerDown(LeanFinger finger)
    {
        // Empty cells ignore presses, so in build mode an already empty cell is not cleared again.
        if (SymbolType == SymbolType.None)
        {
            return;
        }

        {
            // 檢查鍵被按下去的時候，有沒有碰到 Collider 2D
            var ray = finger.GetRay();
            var dis = float.PositiveInfinity;
            // The buffer holds one hit, so count is at most 1 and only the first reported collider
            // is compared with this object.
            var hit2D = new RaycastHit2D[1];
            // 碰撞體會影響帶有圖層的
            int count = Physics2D.GetRayIntersectionNonAlloc(ray, hit2D, dis, LayerMask);

            for (int i = 0; i < count; i++)
            {
                if (hit2D[i].collider.gameObject == this.gameObject)
                {
                    // In build mode a tap removes the symbol, redraws the cell and recounts runes
                    // in the editor view.
                    if (GameData.GameModel == GameModel.Build)
                    {
                        SymbolType = SymbolType.None;
                        SetSymbol();
                        AudioController.Play("dropKey");
                        EditorView.Instance.CountRune();
                    }
                    else
                    {
                        DraggingFinger = finger;
                        TipsView.Instance.ShowTips(SymbolType);
                        EventManager.TriggerEvent("TapDownBlank");
                        AudioController.Play("Tik");

                    }

                }
            }

        }

    }

    void OnFingerUp(LeanFinger finger)
    {
        if (SymbolType == SymbolType.None)
        {
            return;
        }
        if (finger == DraggingFinger)
        {
            EventManager.TriggerEvent("TapUpBlank");

            DraggingFinger = null;

            TipsView.Instance.CloseTips();
        }
    }


    public void Clear()
    {
        PosXy = Vector2.zero;
        PosAtTableXy = Vector2.zero;
        Area = 0;
        BeDisable = false;
        SymbolType = SymbolType.None;
        Image.color = Color.white;
        ImageSpe.color = Color.white;
        ImageWinTip.color = new Color(1, 1, 1, 0);
        ImageSpe.enabled = false;
        Image.enabled = true;
        ImageWarning.gameObject.SetActive(false);

        // Redraws after the reset so SymbolItem and both sprites match SymbolType.None.
        SetSymbol();
    }


    [ContextMenu("SetSymbol")]
    public void SetSymbol()
    {
        SymbolItem.Refresh(SymbolType);

        Image.enabled = true;
        if (ImageSpe != null)
        {
            ImageSpe.color = Color.white;
            ImageSpe.enabled = false;
        }

        switch (SymbolType)
        {
            case SymbolType.MoonDark:
            case SymbolType.SunDark:
            case SymbolType.StarDark:
                Image.enabled = false;
                if (ImageSpe != null)
                {
                    ImageSpe.enabled = true;
                }
                break;
            default:
                // This relies on enum order: every symbol declared after Shap3R4 uses ImageSpe, as
                // the dark symbols do.
                if (SymbolType > SymbolType.Shap3R4)
                {
                    Image.enabled = false;
                    if (ImageSpe != null)
                    {
                        ImageSpe.enabled = true;
                    }
                }
                break;
        }

    }

    public void Warning()
    {
        ImageWarning.gameObject.SetActive(true);
        // Killing running tweens first keeps repeated warnings from stacking.
        ImageWarning.DOKill();
        // Four yoyo loops of 0.4 s are two fade-in-and-out cycles, about 1.6 s, before the warning
        // is hidden.
        ImageWarning.DOFade(0.76f, 0.4f).SetLoops(4, LoopType.Yoyo)
            .OnComplete(() =>
            {
                ImageWarning.gameObject.SetActive(false);
            });
    }

    public void ShowDragOverTip(bool b)
    {
        Image.color = b ? Color.yellow : Color.white;
    }

    public void GoWinTip(Color color)
    {
        // Win tips only appear once MaxStage is 4 or more.
        if (GameData.PlayerData.MaxStage < 4)
            return;

        ImageWinTip.DOKill();
        // The tint starts fully transparent and its alpha then fades up to 0.7 over one second.
        ImageWinTip.color = new Color(color.r, color.g, color.b, 0);
        ImageWinTip.DOFade(0.7f, 1f);
    }



    public void GetMyArea()
    {
        // The 16 offsets trace the border of the 5×5 square centred on PosAtTableXy: rows y = -2
        // and y = +2 give ten, and columns x = ±2 with y from -1 to 1 give six; at (3,3), entry 0
        // is (1,1) and entry 15 is (5,4).
        MyArea = new Vector2[16];
        MyArea[0] = PosAtTableXy + new Vector2(-2f, -2f);
        MyArea[1] = PosAtTableXy + new Vector2(-1f, -2f);
        MyArea[2] = PosAtTableXy + new Vector2(0f, -2f);
        MyArea[3] = PosAtTableXy + new Vector2(1f, -2f);
        MyArea[4] = PosAtTableXy + new Vector2(2f, -2f);
        MyArea[5] = PosAtTableXy + new Vector2(-2f, 2f);
        MyArea[6] = PosAtTableXy + new Vector2(-1f, 2f);
        MyArea[7] = PosAtTableXy + new Vector2(0f, 2f);
        MyArea[8] = PosAtTableXy + new Vector2(1f, 2f);
        MyArea[9] = PosAtTableXy + new Vector2(2f, 2f);

        MyArea[10] = PosAtTableXy + new Vector2(-2f, -1f);
        MyArea[11] = PosAtTableXy + new Vector2(-2f, 0f);
        MyArea[12] = PosAtTableXy + new Vector2(-2f, 1f);
        MyArea[13] = PosAtTableXy + new Vector2(2f, -1f);
        MyArea[14] = PosAtTableXy + new Vector2(2f, 0f);
        MyArea[15] = PosAtTableXy + new Vector2(2f, 1f);

    }
}
