/*
 * Turns a finger drag on this handle into grid steps of DrawControl and a moving line tip. A touch
 * starts a drag only when the raycast hits this object. During a drag, each Update moves the
 * handle by the finger's screen delta, clamps it, derives a main and a side direction from its
 * offset to DrawControl and asks DrawControl.Move to step. When no step happens the tip slides
 * along an allowed axis, and in both cases the last LineRenderPoints entry is set to the tip. Init
 * resets DrawControl at the grid start slot, and lifting the finger ends the drag through
 * StopDrag.
 */
using Assets.zScripts;
using Lean;
using UnityEngine;

/// <summary>
/// 鐢ㄤ簬婊戝姩浜や簰鏍稿績绗﹀彿
/// </summary>
public class DragPoint : MonoBehaviour
{
    /// <summary>
    /// These are the layers the finger-down raycast tests, and the drag starts only if the one kept
    /// hit is this object's own collider.
    /// </summary>
    public LayerMask LayerMask = Physics2D.DefaultRaycastLayers;

    public bool IsOnDrag;

    public DrawControl DrawControl;

    /// <summary>
    /// This is the finger that started the drag. OnFingerUp ignores every other finger, and Update
    /// does nothing while this is null.
    /// </summary>
    private LeanFinger _draggingFinger;

    public ParticleSystem FxTap;

    public static DragPoint Instance;

    private Camera mainCamera;

    /// <summary>
    /// 涓婁竴涓Щ鍔ㄦ柟鍚?
    /// </summary>
    public Direct DragDirect;
    /// <summary>
    /// 濡傛灉鍑虹幇瓒呴檺鑼冨洿鐨勬儏鍐碉紝妫€娴嬪叾瀹冭矾寰?
    /// </summary>
    public Direct OhterDragDirect;
    /// <summary>
    /// 瀹炴椂璺濈
    /// </summary>
    public Vector3 DragDelta;
    /// <summary>
    /// 瓒呴檺妫€娴嬪钩琛岃矾寰勬帰娴嬨€傝秺灏忚秺瀹规槗妫€娴嬪鹃暱褰㈣矾寰勫嚭鏉ャ€?
    /// </summary>
    public float OtherDirectFactor;

    /// <summary>
    /// This is the visible end of the line. It sits on DrawControl after a step and otherwise
    /// slides toward the handle along one axis.
    /// </summary>
    public Transform LineRenderMover;

    private void Awake()
    {
        Instance = this;
        this.mainCamera = Camera.main;
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }
    public void Init()
    {
        Slot slot = GridManager.Instance.StartPoint;

        if (slot != null)
        {
            // The -0.1 z offset from the slot is the same offset StopDrag applies when it snaps
            // the handle back onto DrawControl.
            transform.position = slot.transform.position + new Vector3(0, 0, -0.1f);

            LineRenderMover.transform.position = transform.position;

            // Passed flags are reset before PassedPoints is cleared, because the list is the only
            // reference here to the points whose flags need resetting.
            foreach (var item in DrawControl.PassedPoints)
            {
                item.Passed = false;
            }
            DrawControl.IsEndCheck = false;
            DrawControl.PassedPoints.Clear();
            DrawControl.LineRenderPoints.Clear();
            DrawControl.StoreLinePoints.Clear();
            DrawControl.transform.position = transform.position;
            DrawControl.CurPoint = null;
            DrawControl.LastPoint = null;
            DrawControl.MapMissImage.Clear();

            DrawControl.LineRenderer.Cleanup();

            DrawControl.LineRenderMover.gameObject.SetActive(true);

            // Seeds the line with the start position. Update and OnFingerUp overwrite or replace
            // the last entry, so the list needs at least this one point before any drag.
            DrawControl.LineRenderPoints.Add(slot.transform.position);
            DrawControl.MoveTo(slot, Direct.None);
            DrawControl.gameObject.SetActive(true);

            gameObject.SetActive(true);

            var pool = PoolManager.Instance.GetPool("MissImage");
            pool.UnSpawnAll();
        }
    }

    public void Show(bool b,bool clearLine = true)
    {
        gameObject.SetActive(b);
        DrawControl.gameObject.SetActive(b);
        DrawControl.LineRenderMover.gameObject.SetActive(b);

        if (clearLine)
        {
            DrawControl.LineRenderer.Cleanup();
        }
    }

    /// <summary>
    /// Touch events are subscribed only while this component is enabled, so deactivating the object
    /// in Init, Show or anywhere else also switches input off and on.
    /// </summary>
    public void OnEnable()
    {
        // Hook into the events we need
        LeanTouch.OnFingerDown += OnFingerDown;
        LeanTouch.OnFingerUp += OnFingerUp;
    }

    public void OnDisable()
    {
        // Unhook the events
        LeanTouch.OnFingerDown -= OnFingerDown;
        LeanTouch.OnFingerUp -= OnFingerUp;
    }

    void Update()
    {
        if (IsOnDrag == false)
        {
            return;
        }
        // If we're dragging a finger, move towards its position
        if (_draggingFinger != null)
        {

            // Works in screen space. The handle's screen point keeps its depth in z, the finger's
            // pixel delta is added, and ScreenToWorldPoint converts it back, so the handle moves
            // with the finger on screen.
            var screenPos = mainCamera.WorldToScreenPoint(transform.position);
            screenPos += (Vector3)_draggingFinger.DeltaScreenPosition;

            var worldPos = mainCamera.ScreenToWorldPoint(screenPos);

            float x = worldPos.x;
            float y = worldPos.y;

            // Keeps the handle inside the board: x stays in [-3.1, 3.1], and y stays in [-3.3,
            // 2.98] for Pvp, Noraml and Wanted or [-1.72, 4.36] for other modes. For example, a y
            // of 3.5 in Pvp becomes 2.98.
            x = Mathf.Clamp(x, -3.1f, 3.1f);

            if (GameData.GameModel == GameModel.Pvp || GameData.GameModel == GameModel.Noraml || GameData.GameModel == GameModel.Wanted)
            {
                y = Mathf.Clamp(y, -3.3f, 2.98f);
            }
            else
            {
                y = Mathf.Clamp(y, -1.72f, 4.36f);
            }

            worldPos = new Vector3(x, y, worldPos.z);

            transform.position = worldPos;

            DragDelta = transform.position - DrawControl.transform.position;

            DragDirect = GetDragDirect(DragDelta, out OhterDragDirect);

            bool hasMove = DrawControl.Move(DragDirect, OhterDragDirect);
            if (hasMove == true)
            {
                //移动线头，回到绘画点上
                LineRenderMover.position = DrawControl.transform.position;
            }
            else
            {
                DoLineMover(DragDelta);
            }
            // Whichever branch ran, the last line point is overwritten with the tip before
            // Updataline.
            DrawControl.LineRenderPoints[DrawControl.LineRenderPoints.Count - 1] = LineRenderMover.position;
            DrawControl.Updataline();
        }
    }

    public void OnFingerDown(LeanFinger finger)
    {
        // raycast information
        var ray = finger.GetRay();
        var hits = new RaycastHit2D[1];

        if (Physics2D.GetRayIntersectionNonAlloc(ray, hits, float.PositiveInfinity, LayerMask) > 0 && hits[0].collider.gameObject == gameObject)
        {
            // RaycastHit2D.point is a Vector2, so z becomes 0 here until StopDrag restores the
            // -0.1 offset.
            transform.position = hits[0].point;

            IsOnDrag = true;

            _draggingFinger = finger;

            AudioController.Play("TapDrager");

            FxTap.transform.position = DrawControl.transform.position;

            FxTap.Play(true);

            DrawControl.CheckCanMoveDirect();
            LineRenderMover.position = transform.position;
        }
    }

    public void OnFingerUp(LeanFinger finger)
    {
        if (finger == _draggingFinger)
        {
            _draggingFinger = null;

            StopDrag();

            // After StopDrag the tip sits on the handle at DrawControl plus the z offset, so
            // replacing the last point pulls the line end back to the drawing point.
            DrawControl.LineRenderPoints.RemoveAt(DrawControl.LineRenderPoints.Count - 1);

            DrawControl.LineRenderPoints.Add(LineRenderMover.position);

            DrawControl.Updataline();
        }
    }
    #region 绉诲姩璁＄畻
    /// <summary>
    /// Runs only when DrawControl did not step. Horizontal is tried first, then vertical, each only
    /// if DrawControl allows that way and the drag points that way. The tip takes the handle's
    /// coordinate on that axis and is realigned to DrawControl on the other axis when it is off by
    /// more than 0.01. For example, with drawer (0,0), tip (0,0.2), handle (0.3,0.1) and
    /// CanMoveRight, the tip becomes (0.3,0). If neither axis qualifies, the tip stays.
    /// </summary>
    private void DoLineMover(Vector3 dragDelta)
    {

        Vector3 drager = transform.position;
        Vector3 moverPos = LineRenderMover.position;
        Vector3 drawer = DrawControl.transform.position;
        if (DrawControl.CanMoveRight && dragDelta.x > 0 || (DrawControl.CanMoveLeft && dragDelta.x < 0))
        {
            //閲嶆柊鎶婄嚎棰嗗厛鍒版搷浣滅梾涓?
            if (Mathf.Abs(drawer.y - moverPos.y) > 0.01f)
            {
                moverPos.y = drawer.y;
            }
            LineRenderMover.position = new Vector3(drager.x, moverPos.y, moverPos.z);
        }
        else if (DrawControl.CanMoveUp && dragDelta.y > 0 || (DrawControl.CanMoveDown && dragDelta.y < 0))
        {
            //閲嶆柊鎶婄嚎棰嗗厛鍒版搷浣滅梾涓?
            if (Mathf.Abs(drawer.x - moverPos.x) > 0.01f)
            {
                moverPos.x = drawer.x;
            }
            LineRenderMover.position = new Vector3(moverPos.x, drager.y, moverPos.z);
        }
    }

    /// <summary>
    /// Uses a 0.4 dead zone on each axis. A fresh random coin decides whether the horizontal or the
    /// vertical test runs first, which matters only when both components exceed 0.4. The side
    /// direction is set from the perpendicular component once it passes OtherDirectFactor. For
    /// example, delta (0.5,0.6) with factor 0.3 gives Right with Up, or Up with Right, while
    /// (0.2,0.1) gives None and None.
    /// </summary>
    private Direct GetDragDirect(Vector2 delta, out Direct otherDirect)
    {
        float coin = UnityEngine.Random.value;
        otherDirect = Direct.None;
        if (coin > 0.5f)
        {
            if (delta.x > 0.4f)
            {
                if (delta.y > OtherDirectFactor)
                {
                    //鎻愮ず缁熻鍙緞鏃舵椂锛次绉诲姩鏂瑰悜鐭紝鑰屽疄闄橰璺緞杈冮暱鑰屽鑷存柟鍚戞帹鍏紝鎵€浠ヨ瘯鎺ㄥ嚭杩欎釜绉诲姩鏂瑰悜
                    otherDirect = Direct.Up;
                }
                if (delta.y < -OtherDirectFactor)
                {
                    //鎻愮ず缁熻鍙緞鏃舵椂锛次绉诲姩鏂瑰悜鐭紝鑰屽疄闄橰璺緞杈冮暱鑰屽鑷存柟鍚戞帹鍏紝鎵€浠ヨ瘯鎺ㄥ嚭杩欎釜绉诲姩鏂瑰悜
                    otherDirect = Direct.Down;
                }
                return Direct.Right;
            }
            if (delta.x < -0.4f)
            {
                if (delta.y > OtherDirectFactor)
                {
                    otherDirect = Direct.Up;
                }
                if (delta.y < -OtherDirectFactor)
                {
                    otherDirect = Direct.Down;
                }
                return Direct.Left;
            }
            if (delta.y > 0.4f)
            {
                if (delta.x > OtherDirectFactor)
                {
                    otherDirect = Direct.Right;
                }
                if (delta.x < -OtherDirectFactor)
                {
                    otherDirect = Direct.Left;
                }
                return Direct.Up;
            }
            if (delta.y < -0.4f)
            {
                if (delta.x > OtherDirectFactor)
                {
                    otherDirect = Direct.Right;
                }
                if (delta.x < -OtherDirectFactor)
                {
                    otherDirect = Direct.Left;
                }
                return Direct.Down;
            }
        }
        else
        {
            if (delta.y > 0.4f)
            {
                if (delta.x > OtherDirectFactor)
                {
                    otherDirect = Direct.Right;
                }
                if (delta.x < -OtherDirectFactor)
                {
                    otherDirect = Direct.Left;
                }
                return Direct.Up;
            }
            if (delta.y < -0.4f)
            {
                if (delta.x > OtherDirectFactor)
                {
                    otherDirect = Direct.Right;
                }
                if (delta.x < -OtherDirectFactor)
                {
                    otherDirect = Direct.Left;
                }
                return Direct.Down;
            }
            if (delta.x > 0.4f)
            {
                if (delta.y > OtherDirectFactor)
                {
                    //鎻愮ず缁熻鍙緞鏃舵椂锛次绉诲姩鏂瑰悜鐭紝鑰屽疄闄橰璺緞杈冮暱鑰屽鑷存柟鍚戞帹鍏紝鎵€浠ヨ瘯鎺ㄥ嚭杩欎釜绉诲姩鏂瑰悜
                    otherDirect = Direct.Up;
                }
                if (delta.y < -OtherDirectFactor)
                {
                    //鎻愮ず缁熻鍙緞鏃舵椂锛次绉诲姩鏂瑰悜鐭紝鑰屽疄闄橰璺緞杈冮暱鑰屽鑷存柟鍚戞帹鍏紝鎵€浠ヨ瘯鎺ㄥ嚭杩欎釜绉诲姩鏂瑰悜
                    otherDirect = Direct.Down;
                }
                return Direct.Right;
            }
            if (delta.x < -0.4f)
            {
                if (delta.y > OtherDirectFactor)
                {
                    otherDirect = Direct.Up;
                }
                if (delta.y < -OtherDirectFactor)
                {
                    otherDirect = Direct.Down;
                }
                return Direct.Left;
            }
        }
        return Direct.None;
    }

    /// <summary>
    /// Ends the drag and snaps the handle and the tip back onto DrawControl, keeping the -0.1 z
    /// offset.
    /// </summary>
    public void StopDrag()
    {
        IsOnDrag = false;

        transform.position = DrawControl.transform.position + new Vector3(0, 0, -0.1f);
        LineRenderMover.position = transform.position;
    }

    #endregion
}
