// Stand-in for UnityEngine.Canvas, CanvasGroup and RectTransformUtility (Unity engine): UI lives in world space
// and is seen through a camera (Camera.main when none is given).
namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
    }

    public static class RectTransformUtility
    {
        /// <summary>The world point under the screen point on the rect's z plane.</summary>
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            if (cam == null)
            {
                cam = Camera.main;
            }
            if (cam == null || rect == null)
            {
                worldPoint = Vector3.zero;
                return false;
            }
            var z = rect.position.z - cam.transform.position.z;
            worldPoint = cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, z));
            return true;
        }
    }
}
