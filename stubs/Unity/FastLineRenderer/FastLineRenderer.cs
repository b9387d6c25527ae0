// Stand-in for DigitalRuby.FastLineRenderer (line drawing): nothing is drawn.
using UnityEngine;

namespace DigitalRuby.FastLineRenderer
{
    public enum FastLineRendererLineJoin
    {
        None,
        Round
    }

    public enum FastLineRendererLineSegmentType
    {
        Full,
        StartCap,
        EndCap
    }

    public class FastLineRendererProperties
    {
        public Vector3 Start;
        public Vector3 End;
        public float Radius;
        public Color32 Color;
        public FastLineRendererLineJoin LineJoin;
        public FastLineRendererLineSegmentType LineType;
    }

    public class FastLineRenderer : MonoBehaviour
    {
        public void Reset()
        {
        }

        public void StartLine(FastLineRendererProperties props)
        {
        }

        public bool AppendLine(FastLineRendererProperties props)
        {
            return true;
        }

        public bool EndLine(FastLineRendererProperties props)
        {
            return true;
        }

        /// <summary>
        /// Empty here, whereas FastLineRenderer's Apply builds its meshes from the lines added
        /// before the call.
        /// </summary>
        public void Apply(bool optimizeMeshes = true)
        {
        }

        public void Cleanup()
        {
        }
    }
}
