// Stand-in for UnityEngine.Screen, Resolution and ScreenOrientation: a 1280x720 window whose size, mode, orientation and cursor the game (or the host) sets.
namespace UnityEngine
{
    public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, Landscape = 3, LandscapeRight = 4, AutoRotation = 5 }

    public struct Resolution
    {
        public int width, height;
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;
        public static bool fullScreen;
        public static bool showCursor = true;
        public static ScreenOrientation orientation = ScreenOrientation.LandscapeLeft;

        public static Resolution currentResolution => new Resolution { width = width, height = height };
        /// <summary>
        /// A fixed list of five sizes; Unity reports the modes the display supports.
        /// </summary>
        public static Resolution[] resolutions => new[]
        {
            new Resolution { width = 1024, height = 768 },
            new Resolution { width = 1280, height = 720 },
            new Resolution { width = 1366, height = 768 },
            new Resolution { width = 1600, height = 900 },
            new Resolution { width = 1920, height = 1080 },
        };

        public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
    }
}
