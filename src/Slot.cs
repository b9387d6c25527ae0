/*
 * One cell of the grid. When tapped outside the four play modes checked below, a cell cycles
 * through empty, not walkable and must-pass, with tempCount % 3 as the state. The setters keep
 * GridManager's NotWalkableSlots and NeedPassedSlot lists in step, with each cell in at most one
 * of them, and the size of both lists together is capped by EditorView's MaxlittlePoint. Other
 * methods set the path flags, reset the cell, and drive its markers and blink effect.
 */
using System.Linq;
using Assets.zScripts;
using DG.Tweening;
using Lean;
using UnityEngine;

public class Slot : MonoBehaviour
{
    public bool IsBlankArea;
    public bool NotWalkable;
    public bool Passed;
    public bool IsEdge;
    public bool IsCorner;
    public bool IsNeedPassed;

    public Direct PassDirect;

    public Vector2 PosXy;

    public BoxCollider2D BoxCollider2D;

    public SpriteRenderer ImageFrame;

    public GameObject ImagePass;

    public GameObject ImageNeedPass;

    public GameObject ImageNotWalkP;


    public SpriteRenderer SpBlink;

    /// <summary>
    /// Tap counter; its value modulo 3 picks the state: 0 empty, 1 not walkable, 2 must-pass.
    /// </summary>
    public int tempCount = 0;


    private void Awake()
    {
    }

    private void Start()
    {
    }

    public void SetClickEvent(bool b)
    {
        // Resyncs the counter with the current flags so the next tap advances from the real state,
        // and NotWalkable wins if both flags are set. Removing the handler first keeps it from
        // being added twice.
        tempCount = 0;
        if (IsNeedPassed) tempCount = 2;
        if (NotWalkable) tempCount = 1;
        LeanTouch.OnFingerDown -= OnFingerDown;
        if (b)
            LeanTouch.OnFingerDown += OnFingerDown;
    }

    private void OnFingerDown(LeanFinger finger)
    {
        // Taps are ignored in these four game modes.
        if (GameData.GameModel == GameModel.BuildRun) return;
        if (GameData.GameModel == GameModel.Play) return;
        if (GameData.GameModel == GameModel.Pvp) return;
        if (GameData.GameModel == GameModel.Wanted) return;

        //排除 Ignore Raycast 层
        var ray = finger.GetRay();
        var layerMask = ~(1 << 2);
        // Every subscribed slot receives every touch, so each one raycasts, and only the slot
        // whose collider is the single hit kept in the buffer reacts.
        var hits = new RaycastHit2D[1];
        var count = Physics2D.GetRayIntersectionNonAlloc(ray, hits, Mathf.Infinity, layerMask);
        if (count <= 0) return;
        var hit = hits[0];
        if (hit.collider.gameObject != gameObject) return;
        AudioController.Play("Tik");
        tempCount++;
        var index = tempCount % 3;
        // The cell is cleared and taken out of both lists before the cap check, so its own mark
        // never counts against it. Example: with a cap of 5 and five other cells marked, tapping
        // an empty cell plays the warning, steps the counter back and leaves the cell empty.
        SetEmptyPoint();
        var maxLittlePoint = EditorView.Instance.MaxlittlePoint;
        var nwCount = GridManager.Instance.NotWalkableSlots.Count;
        var needPassed = GridManager.Instance.NeedPassedSlot.Count;
        if (nwCount + needPassed >= maxLittlePoint)
        {
            AudioController.Play("Warning");
            tempCount--;
            return;
        }

        switch (index)
        {
            // State 0 needs nothing more, because SetEmptyPoint has already cleared the cell.
            case 0:
                break;
            case 1:
                SetNotWalkable();
                break;
            case 2:
                SetIsNeedPassed();
                break;
        }
    }

    public void SetEmptyPoint()
    {
        NotWalkable = false;
        ImageNotWalkP.SetActive(false);
        IsNeedPassed = false;
        ImageNeedPass.SetActive(false);

        if (GridManager.Instance.NeedPassedSlot.Contains(this))
            GridManager.Instance.NeedPassedSlot.Remove(this);
        if (GridManager.Instance.NotWalkableSlots.Contains(this))
            GridManager.Instance.NotWalkableSlots.Remove(this);
    }


    public void SetPass(bool b, Direct direct = Direct.None)
    {
        Passed = b;
        PassDirect = direct;
    }

    [ContextMenu("SetNotWalkable")]
    public void SetNotWalkable()
    {
        // Setting the counter to 1 means the next tap moves on to must-pass.
        tempCount = 1;
        NotWalkable = true;
        ImageNotWalkP.SetActive(true);
        IsNeedPassed = false;
        ImageNeedPass.SetActive(false);
        if (GridManager.Instance.NeedPassedSlot.Contains(this))
            GridManager.Instance.NeedPassedSlot.Remove(this);
        if (!GridManager.Instance.NotWalkableSlots.Contains(this)) GridManager.Instance.NotWalkableSlots.Add(this);
    }

    [ContextMenu("SetIsNeedPassed")]
    public void SetIsNeedPassed()
    {
        // Setting the counter to 2 means the next tap wraps round to empty.
        tempCount = 2;
        IsNeedPassed = true;
        ImageNeedPass.SetActive(true);

        if (GridManager.Instance.NotWalkableSlots.Contains(this))
            GridManager.Instance.NotWalkableSlots.Remove(this);
        if (!GridManager.Instance.NeedPassedSlot.Contains(this))
            GridManager.Instance.NeedPassedSlot.Add(this);
    }

    public void GetKey(bool b)
    {
        // True dims the must-pass marker to 30% opacity; false restores it to opaque white.
        if (b)
            ImageNeedPass.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0.3f);
        else
            ImageNeedPass.GetComponent<SpriteRenderer>().color = Color.white;
    }

    public void Clear()
    {
        // Uses the parent GridManager rather than the shared Instance, and only removes the cell
        // from NeedPassedSlot.
        var gridManager = GetComponentInParent<GridManager>();
        if (gridManager.NeedPassedSlot.Contains(this))
            gridManager.NeedPassedSlot.Remove(this);
        ImagePass.SetActive(false);
        ImageNeedPass.SetActive(false);
        ImageNotWalkP.SetActive(false);
        ImageNeedPass.GetComponent<SpriteRenderer>().color = Color.white;
        IsBlankArea = false;
        NotWalkable = false;
        Passed = false;
        IsEdge = false;
        IsCorner = false;
        IsNeedPassed = false;
        PosXy = Vector2.zero;
        PassDirect = Direct.None;
    }

    public void Warning()
    {
    }

    public void ShowDragOverTip(bool b)
    {
        GetComponent<SpriteRenderer>().enabled = b;
    }

    public void GoBlinkAni()
    {
        // One DOTween blink: fade to opaque over 0.8 seconds, then back to transparent over
        // another 0.8 seconds.
        SpBlink.DOFade(1, 0.8f).OnComplete(() => { SpBlink.DOFade(0, 0.8f); });
    }
}
