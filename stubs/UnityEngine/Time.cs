// Stand-in for UnityEngine's Time (Unity is not on this machine): a frame is 1/30 s times timeScale; fixed steps of fixedDeltaTime.
namespace UnityEngine
{
    public static class Time
    {
        internal static double now, real, fixedNow, levelStart;
        internal static float dt = 1f / 30;
        internal static bool inFixed;

        public static float time => (float)(inFixed ? fixedNow : now);
        public static float deltaTime => inFixed ? fixedDeltaTime : dt;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1;
        public static float timeSinceLevelLoad => (float)(now - levelStart);
        public static float realtimeSinceStartup => (float)real;
        public static int frameCount { get; internal set; }

        internal static void Reset() {
            now = real = fixedNow = levelStart = 0;
            dt = 1f / 30;
            frameCount = 0;
            fixedDeltaTime = 0.02f;
            timeScale = 1;
        }
    }
}
