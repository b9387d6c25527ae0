// Stand-in for UnityEngine.Time and Screen (Unity engine): simulated time, each frame lasts 1/30 s; a fixed 1080x1920 screen.
namespace UnityEngine
{
    public static class Time
    {
        internal const float FrameLength = 1f / 30f;
        internal static double TimeD;

        public static float timeScale { get; set; } = 1f;

        public static int captureFramerate { get; set; }

        public static int frameCount { get; private set; }

        public static float time
        {
            get { return (float)TimeD; }
        }

        public static float deltaTime
        {
            get { return (captureFramerate > 0 ? 1f / captureFramerate : FrameLength) * timeScale; }
        }

        internal static void Advance()
        {
            frameCount++;
            TimeD += deltaTime;
        }

        internal static void Reset()
        {
            TimeD = 0;
            frameCount = 0;
            timeScale = 1f;
            captureFramerate = 0;
        }
    }

    public static class Screen
    {
        public static int width
        {
            // Fixed here; Unity gives the real screen or window width.
            get { return 1080; }
        }

        public static int height
        {
            get { return 1920; }
        }
    }
}
