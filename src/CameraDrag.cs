/*
 * Pans a camera while a finger that first touched this object's 2D collider stays down. LeanTouch
 * finger events, subscribed only while enabled, set and clear Tap. LateUpdate moves the camera
 * against the finger's world movement and clamps it to the Min/Max box.
 */
using UnityEngine;
using Lean;

public class CameraDrag : MonoBehaviour
{
    public bool Tap;
    public Camera Camera;
    public LayerMask LayerMask = -5;
    public float MinX = -5f;
    public float MaxX = 5f;
    public float MinY = -5f;
    public float MaxY = 5f;

    private void OnEnable()
    {
        // Hook into the OnFingerDown event
        LeanTouch.OnFingerDown += OnFingerDown;

        // Hook into the OnFingerUp event
        LeanTouch.OnFingerUp += OnFingerUp;
    }

    private void LateUpdate()
    {
        // If we're tapping...
        if (Tap)
        {
            var screenDelta = Lean.LeanTouch.GetDeltaWorldPosition(10, null);
            var pos = Camera.transform.position;
            // Subtracting the delta moves the camera opposite to the finger, so the scene appears
            // to follow it.
            pos -= screenDelta;
            pos.x = Mathf.Clamp(pos.x, MinX, MaxX);
            pos.y = Mathf.Clamp(pos.y, MinY, MaxY);
            Camera.transform.position = pos;
        }
    }

    private void OnDisable()
    {
        // Unhook into the OnFingerDown event
        LeanTouch.OnFingerDown -= OnFingerDown;

        // Unhook into the OnFingerUp event
        LeanTouch.OnFingerUp -= OnFingerUp;
    }

    private void OnFingerDown(LeanFinger finger)
    {
        var ray = finger.GetRay();

        var mask = LayerMask;

        // Make sure the ray hits us
        var ray2d = new RaycastHit2D[1];
        // Only one hit is kept, and it must be this object's collider.
        if (Physics2D.GetRayIntersectionNonAlloc(ray, ray2d, float.PositiveInfinity, mask) > 0 && ray2d[0].collider.gameObject == gameObject)
        {
            Tap = true;
        }
    }

    private void OnFingerUp(LeanFinger finger)
    {
        // Any finger lifting ends the pan.
        Tap = false;
    }
}
