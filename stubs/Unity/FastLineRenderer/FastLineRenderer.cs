// Stand-in for DigitalRuby.FastLineRenderer (line drawing): nothing is drawn; the renderer keeps the points of its lines.
using System.Collections.Generic;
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
        // The applied line's points in order: StartLine gives its first segment (Start to End).
        public readonly List<Vector3> Points = new List<Vector3>();
        private readonly List<Vector3> pending = new List<Vector3>();

        public void Reset()
        {
            Points.Clear();
            pending.Clear();
        }

        public void StartLine(FastLineRendererProperties props)
        {
            pending.Add(props.Start);
            pending.Add(props.End);
        }

        // AppendLine and EndLine continue the line to props.Start.
        public bool AppendLine(FastLineRendererProperties props)
        {
            pending.Add(props.Start);
            return true;
        }

        public bool EndLine(FastLineRendererProperties props)
        {
            pending.Add(props.Start);
            return true;
        }

        public void Apply(bool optimizeMeshes = true)
        {
            Points.AddRange(pending);
            pending.Clear();
        }

        public void Cleanup()
        {
            Reset();
        }
    }
}
