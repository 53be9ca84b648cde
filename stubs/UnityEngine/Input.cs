// Stand-in for Unity's Input and Screen: no mouse; the touches are those the host sends, each seen
// for one frame; a fixed 1136x640 screen.
namespace UnityEngine
{
    public enum TouchPhase
    {
        Began,
        Moved,
        Ended
    }

    public struct Touch
    {
        internal Touch(TouchPhase phase, Vector2 position)
        {
            this.phase = phase;
            this.position = position;
        }

        public TouchPhase phase { get; }

        public Vector2 position { get; }
    }

    public static class Input
    {
        static Touch[] s_Touches = new Touch[0];

        /// <summary>The host's touch: the next frame sees it, then it is gone.</summary>
        public static void SendTouch(TouchPhase phase, Vector2 position)
        {
            s_Touches = new[] { new Touch(phase, position) };
        }

        internal static void EndFrame()
        {
            s_Touches = new Touch[0];
        }

        public static Touch GetTouch(int index)
        {
            if (index < 0 || index >= s_Touches.Length)
            {
                throw new System.ArgumentException("Index out of bounds.");
            }
            return s_Touches[index];
        }

        public static int touchCount
        {
            get { return s_Touches.Length; }
        }

        public static Vector3 mousePosition
        {
            get { return Vector3.zero; }
        }

        public static bool GetMouseButton(int button)
        {
            return false;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return false;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return false;
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        public static int sleepTimeout = SleepTimeout.SystemSetting;

        public static int width
        {
            get { return 1136; }
        }

        public static int height
        {
            get { return 640; }
        }
    }
}
