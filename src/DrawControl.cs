/*
 * Tracks a path drawn cell by cell across the grid from GridManager. Move picks a neighbouring
 * slot through CheckMoveDirect. MoveTo then either extends the path onto a fresh slot or, when the
 * target is the previous slot, steps back and undoes the last cell. PassedPoints holds the walked
 * slots in order, while StoreLinePoints and LineRenderPoints hold only corner slots and their
 * positions, which Updataline turns into FastLineRenderer segments. Turns made at corner slots
 * spawn pooled MissImage markers that are kept in MapMissImage and removed when the path backs
 * onto that slot; reaching the end point sets IsEndCheck and asks GridManager to check the result.
 */
using Assets.zScripts;
using DigitalRuby.FastLineRenderer;
using UnityEngine;
using System.Collections.Generic;

public class DrawControl : MonoBehaviour
{

    /// <summary>
    /// Set in Awake, so other components can reach it from their Start onward; if several instances
    /// wake, the last one to do so is kept.
    /// </summary>
    public static DrawControl Instance;

    /// <summary>
    /// Raised when the path reaches the end point. While it is set, MoveTo ignores forward steps
    /// but still allows stepping back, and a step back clears it.
    /// </summary>
    public bool IsEndCheck;

    /// <summary>
    /// CurPoint is the head of the path and LastPoint is the slot before it. LastPoint is the only
    /// passed slot CheckMoveDirect will return, so moving onto it means stepping back.
    /// </summary>
    public Slot CurPoint;
    public Slot LastPoint;

    /// <summary>
    /// Straight-move flags recomputed by CheckCanMoveDirect; CheckMoveDirect also rewrites them
    /// whenever the head sits on the end point.
    /// </summary>
    public bool CanMoveUp;
    public bool CanMoveDown;
    public bool CanMoveLeft;
    public bool CanMoveRight;

    public bool CanMoveRightUp;
    public bool CanMoveRightDown;
    public bool CanMoveLeftUp;
    public bool CanMoveLeftDown;

    public Transform LineRenderMover;
    /// <summary>
    /// Direction of the step that entered CurPoint; AddMissImage compares it with the next step to
    /// detect a turn.
    /// </summary>
    public Direct LastDirect;
    public FastLineRenderer LineRenderer;
    public List<Slot> PassedPoints;
    /// <summary>
    /// Vertex positions for Updataline. AddLineRenderPoint inserts before the last entry, so
    /// whatever sits last stays last.
    /// </summary>
    public List<Vector3> LineRenderPoints;
    private FastLineRendererProperties props ;
    /// <summary>
    /// Corner slots whose positions are in LineRenderPoints. It prevents adding the same corner
    /// twice and tells a step back which position to remove.
    /// </summary>
    public List<Slot> StoreLinePoints;

    /// <summary>
    /// One pooled turn marker per corner slot, so DisableMissImage can unspawn it when the path
    /// backs onto that slot.
    /// </summary>
    public Dictionary<Slot, GameObject> MapMissImage = new Dictionary<Slot, GameObject>();
    // Use this for initialization

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        // Shared segment settings; Updataline changes only Start, End and LineType on this object
        // between calls.
        props = new FastLineRendererProperties();
        props.Radius = 0.06f;
        props.Color = Color.cyan;
        props.LineJoin = FastLineRendererLineJoin.Round;
    }

    // Update is called once per frame
    void Update()
    {
    }


    /// <summary>
    /// Recomputes the four straight flags by probing each neighbour with CheckMoveDirect; the
    /// diagonal flags are only reset here.
    /// </summary>
    public void CheckCanMoveDirect()
    {
        CanMoveDown = false;
        CanMoveUp = false;
        CanMoveLeft = false;
        CanMoveRight = false;
        CanMoveRightUp = false;
        CanMoveRightDown = false;
        CanMoveLeftUp = false;
        CanMoveLeftDown = false;
        
        if (CheckMoveDirect(Direct.Left) != null)
            CanMoveLeft = true;

        if (CheckMoveDirect(Direct.Right) != null)
            CanMoveRight = true;

        if (CheckMoveDirect(Direct.Up) != null)
            CanMoveUp = true;

        if (CheckMoveDirect(Direct.Down) != null)
            CanMoveDown = true;
    }


    /// <summary>
    /// Returns the slot one step from CurPoint in the given direction. It returns null when that
    /// slot is off the grid, blank, not walkable, or already passed and not LastPoint. Up is +1 in
    /// y, so from (2,3) Down probes (2,2).
    /// </summary>
    Slot CheckMoveDirect(Direct direct)
    {
        if (direct == Direct.None)
        {
            return null;
        }

        var pos = CurPoint.PosXy;
        switch (direct)
        {

            case Direct.Left:
                pos += new Vector2(-1, 0);
                break;

            case Direct.Right:
                pos += new Vector2(1, 0);
                break;

            case Direct.Up:
                pos += new Vector2(0, 1);
                break;

            case Direct.Down:
                pos += new Vector2(0, -1);
                break;

        }

        var slot = GridManager.Instance.GetSlot(pos);
        if (slot == null)
        {
            return null;
        }

        if (slot.IsBlankArea)
        {
            return null;
        }

        if (slot.NotWalkable)
        {
            return null;
        }

        // Passed slots block the path, except LastPoint, which lets Move carry a step back through
        // to MoveTo.
        if (slot.Passed && slot != LastPoint)
        {
            return null;
        }

        // While the head is on the end point, each probe clears the four straight flags and raises
        // only the one opposite LastDirect; for example, arriving with Right leaves only
        // CanMoveLeft. The neighbour is still returned.
        if (CurPoint.PosXy == GridManager.Instance.EndPoint.PosXy)
        {

            var reverse = GetReverseDirect(LastDirect);
            CanMoveDown = false;
            CanMoveUp = false;
            CanMoveLeft = false;
            CanMoveRight = false;

            switch (reverse)
            {

                case Direct.Left:
                    CanMoveLeft = true;
                    break;

                case Direct.Right:
                    CanMoveRight = true;
                    break;

                case Direct.Up:
                    CanMoveUp = true;
                    break;

                case Direct.Down:
                    CanMoveDown = true;
                    break;
            }
        }
        return slot;

    }

    /// <summary>
    /// Tries the primary direction first. If that is blocked and a second direction is given, the
    /// second is accepted only when its slot is a corner. Returns false when neither yields a slot,
    /// and only the primary branch refreshes the move flags afterward.
    /// </summary>
    public bool Move(Direct direct, Direct otherDirect)
    {
        var slot = CheckMoveDirect(direct);
        if (slot == null)
        {
            if (otherDirect == Direct.None)
            {
                return false;
            }

            slot = CheckMoveDirect(otherDirect);
            if (slot == null)
            {
                return false;
            }
            if (!slot.IsCorner)
            {
                return false;
            }

            MoveTo(slot, otherDirect);

            return true;

        }

        MoveTo(slot, direct);

        CheckCanMoveDirect();

        return true;
    }

    /// <summary>
    /// Maps the grid delta between two slots to a direction, testing x before y: a delta of (1,1)
    /// yields Right, (0,-1) yields Down and (0,0) yields None.
    /// </summary>
    Direct GetDirect(Slot from, Slot to)
    {
        var posfrom = from.PosXy;
        var posTo = to.PosXy;
        var delta = posTo - posfrom;
        var posX = delta.x;
        var posY = delta.y;
        if(posX > 0)
        {
            return Direct.Right;
        }
        if(posX < 0)
        {
            return Direct.Left;
        }
        if(posY > 0)
        {
            return Direct.Up;
        }
        if(posY < 0)
        {
            return Direct.Down;
        }
        return Direct.None;
    }

    /// <summary>
    /// Returns the opposite direction; None and any other value map to None.
    /// </summary>
    Direct GetReverseDirect(Direct dir)
    {
        switch (dir)
        {

            case Direct.Left:
                return Direct.Right;

            case Direct.Right:
                return Direct.Left;

            case Direct.Up:
                return Direct.Down;

            case Direct.Down:
                return Direct.Up;

        }

        return Direct.None;
    }

    /// <summary>
    /// Steps back when the target is the passed LastPoint, or extends the path onto an unpassed
    /// slot; any other target is ignored. The step-back branch comes before the IsEndCheck test so
    /// a finished path can still be undone.
    /// </summary>
    public void MoveTo(Slot targetSlot, Direct dir = Direct.None)
    {
        if (targetSlot.Passed && targetSlot == LastPoint)
        {

            // Leaving a required slot backward returns its key and plays the drop sound.
            if (CurPoint.IsNeedPassed)
            {
                CurPoint.GetKey(false);
                AudioController.Play("dropKey");
            }
            CurPoint.SetPass(false);
            // Trace: with PassedPoints [A,B,C] and CurPoint C, stepping to B removes C, leaving
            // CurPoint B and LastPoint A. With a single slot left, both point to it because the
            // index is clamped to 0.
            PassedPoints.Remove(CurPoint);
            if (StoreLinePoints.Contains(CurPoint))
            {
                // List.Remove drops the first entry equal to this corner's position.
                LineRenderPoints.Remove(CurPoint.transform.position);
                StoreLinePoints.Remove(CurPoint);
            }
            CurPoint = PassedPoints[PassedPoints.Count - 1];
            var lastPointIndex = PassedPoints.Count - 2;
            lastPointIndex = Mathf.Max(0, lastPointIndex);
            LastPoint = PassedPoints[lastPointIndex];
            IsEndCheck = false;
            transform.position = CurPoint.transform.position;
            // The slot returned to is the new head, so any turn marker drawn on it is removed.
            DisableMissImage(targetSlot);
            // With a single point LastDirect is left unchanged.
            if (PassedPoints.Count < 2)
                return;
            // LastDirect is rebuilt from the two newest slots so the next turn test compares
            // against the real last step.
            var front = PassedPoints[PassedPoints.Count - 2];
            var end = PassedPoints[PassedPoints.Count - 1];
            LastDirect = GetDirect(front, end);
            return;
        }

        if (IsEndCheck)
        {
            return;
        }

        if (!targetSlot.Passed && targetSlot != LastPoint)
        {

            // Called before LastDirect is overwritten, so AddMissImage sees both the direction
            // that entered CurPoint and the one now leaving it.
            if (CurPoint != null && CurPoint.IsCorner)
            {
                AddMissImage(CurPoint, dir);
            }

            LastDirect = dir;

            LastPoint = CurPoint;

            CurPoint = targetSlot;

            // Marking the slot passed is what makes CheckMoveDirect block it on later probes.
            CurPoint.SetPass(true, LastDirect);

            PassedPoints.Add(targetSlot);

            AddLineRenderPoint(targetSlot);

            transform.position = CurPoint.transform.position;

            // IsEndCheck is raised before CheckResult, so forward moves are refused from here on.
            if (CurPoint.PosXy == GridManager.Instance.EndPoint.PosXy)
            {
                IsEndCheck = true;
                
                GridManager.Instance.CheckResult();
            }

            // Entering a required slot collects its key.
            if (targetSlot.IsNeedPassed)
            {
                targetSlot.GetKey(true);
                AudioController.Play("星星");
            }

        }
    }

    /// <summary>
    /// Only corner slots become line vertices, each at most once. Inserting at Count - 1 keeps the
    /// final entry last: [S, E] plus corner C gives [S, C, E]. This means the list must already
    /// hold at least one entry.
    /// </summary>
    void AddLineRenderPoint(Slot targetSlot)
    {
        if (!targetSlot.IsCorner)
        {
            return;
        }
        if (StoreLinePoints.Contains(targetSlot))
        {
            return;
        }
        StoreLinePoints.Add(targetSlot);
        LineRenderPoints.Insert(LineRenderPoints.Count - 1, targetSlot.transform.position);
    }
    /// <summary>
    /// Spawns a marker on a slot where the path bends 90 degrees; a missing direction, going
    /// straight or reversing adds nothing. Offset and rotation depend on the turn, and each offset
    /// serves two turns: Left-then-Down and Up-then-Right both use offsetRT at 0 degrees.
    /// </summary>
    void AddMissImage(Slot targetSlot, Direct newDirect)
    {
        if (newDirect == Direct.None)
        {
            return;
        }

        if(LastDirect == Direct.None)
        {
            return;
        }

        if (LastDirect == newDirect)
            return;

        if (LastDirect == Direct.Left && newDirect == Direct.Right)
            return;

        if (LastDirect == Direct.Right && newDirect == Direct.Left)
            return;

        if (LastDirect == Direct.Up && newDirect == Direct.Down)
            return;

        if (LastDirect == Direct.Down && newDirect == Direct.Up)
            return;

        Vector3 pos = Vector3.zero;
        var image = PoolManager.Instance.Spawn("MissImage");
        // Parented to the slot so the localPosition set below is measured from the slot. It is
        // then moved under the pool, where SetParent keeps its world position by default.
        image.transform.SetParent(targetSlot.transform);
        var offsetRT = new Vector3(-0.174f, 0.169f, -0.2f);
        var offsetLT = new Vector3(-0.1696f, -0.1749f, -0.2f);
        var offsetLB = new Vector3(0.174f, -0.169f, -0.2f);
        var offsetRB = new Vector3(0.1696f, 0.175f, -0.2f);
        // The default offsets apply to any table type other than 4x4 and 5x5.
        switch (GridManager.Instance.TableType)
        {

            case TableType.Table4X4:
                offsetRT = new Vector3(-0.228f, 0.221f, -0.2f);
                offsetLT = new Vector3(-0.2211f, -0.2281f, -0.2f);
                offsetLB = new Vector3(0.228f, -0.221f, -0.2f);
                offsetRB = new Vector3(0.2211f, 0.2281f, -0.2f);
                break;

            case TableType.Table5X5:
                offsetRT = new Vector3(-0.282f, 0.2734f, -0.2f);
                offsetLT = new Vector3(-0.2734f, -0.2819f, -0.2f);
                offsetLB = new Vector3(0.282f, -0.2734f, -0.2f);
                offsetRB = new Vector3(0.2734f, 0.2819f, -0.2f);
                break;
        }
        switch (LastDirect)
        {

            case Direct.Left:
                if (newDirect == Direct.Down)
                {
                    pos = offsetRT;
                    image.transform.eulerAngles = new Vector3(0, 0, 0);
                }

                if (newDirect == Direct.Up)
                {
                    pos = offsetLT;
                    image.transform.eulerAngles = new Vector3(0, 0, 90);
                }

                break;

            case Direct.Right:

                if (newDirect == Direct.Up)
                {
                    pos = offsetLB;
                    image.transform.eulerAngles = new Vector3(0, 0, 180);
                }

                if (newDirect == Direct.Down)
                {
                    pos = offsetRB;
                    image.transform.eulerAngles = new Vector3(0, 0, 270);
                }

                break;

            case Direct.Up:

                if (newDirect == Direct.Left)
                {
                    pos = offsetRB;
                    image.transform.eulerAngles = new Vector3(0, 0, 270);
                }

                if (newDirect == Direct.Right)
                {
                    pos = offsetRT;
                    image.transform.eulerAngles = new Vector3(0, 0, 0);
                }
                break;

            case Direct.Down:
                if (newDirect == Direct.Left)
                {
                    pos = offsetLB;
                    image.transform.eulerAngles = new Vector3(0, 0, 180);
                }
                if (newDirect == Direct.Right)
                {
                    pos = offsetLT;
                    image.transform.eulerAngles = new Vector3(0, 0, 90);
                }

                break;

        }
        // Only the first marker recorded for a slot is reachable by DisableMissImage.
        if (!MapMissImage.ContainsKey(targetSlot))
        {
            MapMissImage.Add(targetSlot, image);
        }
        image.transform.localPosition = pos;
        image.transform.SetParent(PoolManager.Instance.transform);
    }
    /// <summary>
    /// Unspawns and forgets a slot's marker; does nothing when none is recorded.
    /// </summary>
    void DisableMissImage(Slot targetSlot)
    {
        if (!MapMissImage.ContainsKey(targetSlot))
        {
            return;
        }
        var image = MapMissImage[targetSlot];
        PoolManager.Instance.UnSpawn(image);
        MapMissImage.Remove(targetSlot);
    }

    /// <summary>
    /// Rebuilds the drawn line from LineRenderPoints. The first pair makes a start-capped segment,
    /// each middle point is appended, and the last point ends the line: for [P0,P1,P2,P3] this
    /// gives StartCap P0 to P1, append P2, then EndCap at P3. With two points only the start
    /// segment is made; with fewer, the renderer is just reset and applied.
    /// </summary>
    public void Updataline()
    {
        var points = LineRenderPoints;
        LineRenderer.Reset();
        for (var i=1;i<points.Count;i++)
        {
            var point = points[i];
            if (i - 1 == 0)
            {
                props.Start = points[i-1];
                props.End = point;
                props.LineType = FastLineRendererLineSegmentType.StartCap;
                LineRenderer.StartLine(props);
            }
            else
            {
                props.Start = point;
                if (i == (points.Count ) - 1)
                {
                    props.LineType = FastLineRendererLineSegmentType.EndCap;
                    LineRenderer.EndLine(props);
                    break;
                }
                else
                {
                    LineRenderer.AppendLine(props);
                }
            }


        }
        LineRenderer.Apply(true);

    }
}
