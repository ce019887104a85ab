// Stand-in for UnityEngine's Screen and SleepTimeout (Unity is not on this machine): a 480 x 320 phone screen.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width => 480;
        public static int height => 320;
        public static int sleepTimeout { set { } }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }
}
