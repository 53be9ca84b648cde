// Stand-in for Unity's Time: values advanced by FrameLoop.
namespace UnityEngine
{
    public static class Time
    {
        internal static float s_Time;
        internal static float s_DeltaTime;
        internal static float s_RealTime;
        internal static int s_FrameCount;

        public static float timeScale = 1f;

        public static float time
        {
            get { return s_Time; }
        }

        public static float deltaTime
        {
            get { return s_DeltaTime; }
        }

        public static float realtimeSinceStartup
        {
            get { return s_RealTime; }
        }

        public static int frameCount
        {
            get { return s_FrameCount; }
        }
    }
}
