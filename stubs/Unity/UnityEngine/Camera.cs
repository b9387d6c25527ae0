// Stand-in for UnityEngine.Camera (Unity engine): an orthographic camera looking along +z at the fixed screen;
// screen/world conversions follow its position and orthographicSize. Render() draws nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum CameraClearFlags
    {
        Skybox = 1,
        SolidColor = 2
    }

    public sealed class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;

        public float fieldOfView { get; set; } = 60f;

        public int cullingMask { get; set; } = -1;

        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);

        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;

        public RenderTexture targetTexture { get; set; }

        /// <summary>The enabled camera tagged MainCamera, else the first enabled camera.</summary>
        public static Camera main
        {
            get
            {
                var all = allCameras;
                foreach (var c in all)
                {
                    if (c.gameObject.CompareTag("MainCamera"))
                    {
                        return c;
                    }
                }
                // Unity gives null when no enabled camera is tagged MainCamera, while this falls
                // back to the first enabled camera.
                return all.Length > 0 ? all[0] : null;
            }
        }

        public static Camera[] allCameras
        {
            get
            {
                var list = new List<Camera>();
                foreach (var c in Lifecycle.AllComponents)
                {
                    var cam = c as Camera;
                    if (cam != null && cam.isActiveAndEnabled)
                    {
                        list.Add(cam);
                    }
                }
                return list.ToArray();
            }
        }

        private float UnitsPerPixel
        {
            get { return 2f * orthographicSize / Screen.height; }
        }

        /// <summary>Screen pixels (z = distance in front of the camera) to world.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            // The camera's rotation is ignored and the view is always orthographic, whereas Unity
            // applies the transform's rotation and uses perspective when the camera is not
            // orthographic.
            var c = transform.position;
            var u = UnitsPerPixel;
            return new Vector3(c.x + (position.x - Screen.width / 2f) * u, c.y + (position.y - Screen.height / 2f) * u, c.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var c = transform.position;
            var u = UnitsPerPixel;
            return new Vector3((position.x - c.x) / u + Screen.width / 2f, (position.y - c.y) / u + Screen.height / 2f, position.z - c.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, 0f)), new Vector3(0f, 0f, 1f));
        }

        public void Render()
        {
        }
    }
}
