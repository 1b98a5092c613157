// Stand-in for UnityEngine.Time: a fixed 1/60 s of real time per frame, scaled by timeScale; fixed steps of fixedDeltaTime.
using System;

namespace UnityEngine
{
    public static class Time
    {
        internal static double now, fixedNow, real, levelStart;
        internal static bool inFixed;
        static float scale = 1f, delta;
        internal static double Now { get { return inFixed ? fixedNow : now; } }

        public static float time { get { return (float)Now; } }
        public static float deltaTime { get { return inFixed ? fixedDeltaTime : delta; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float fixedTime { get { return (float)fixedNow; } }
        /// <summary>
        /// Negative values become 0 and there is no upper cap; Unity only accepts 0 to 100 and
        /// reports an error otherwise.
        /// </summary>
        public static float timeScale { get { return scale; } set { scale = Math.Max(0f, value); } }
        public static float realtimeSinceStartup { get { return (float)real; } }
        public static float timeSinceLevelLoad { get { return (float)(now - levelStart); } }
        public static int frameCount { get; private set; }

        internal static void BeginFrame()
        {
            frameCount++;
            real += Engine.FrameTime;
            delta = (float)Engine.FrameTime * scale;
            now += Engine.FrameTime * scale;
        }

        internal static void Reset()
        {
            now = fixedNow = real = levelStart = 0;
            inFixed = false;
            scale = 1f; delta = 0f;
            fixedDeltaTime = 0.02f;
            frameCount = 0;
        }
    }
}
