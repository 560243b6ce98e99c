// Stand-in for UnityEngine.Screen, SleepTimeout, SystemInfo, QualitySettings and Rendering.GraphicsDeviceType: fixed values of a headless 1280x720 player.
using System;

namespace UnityEngine
{
    public static class Screen
    {
        public static int width => 1280;
        public static int height => 720;
        public static bool fullScreen { get; set; }
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

    public static class SystemInfo
    {
        static string id;
        public static string deviceUniqueIdentifier => id ??= Guid.NewGuid().ToString("N");
        public static string deviceName => Environment.MachineName;
        public static Rendering.GraphicsDeviceType graphicsDeviceType => Rendering.GraphicsDeviceType.Null;
        public static int graphicsShaderLevel => 0;
    }

    public static class QualitySettings
    {
        // The project's quality levels as its code names them (Defaults.cs QualityPlatform); its QualitySettings asset is not here.
        public static string[] names { get; } = { "Android", "Android_low", "iOS", "iOS_low", "WebGL", "WebGL_low" };
        internal static int level;
        public static void SetQualityLevel(int index) => level = Math.Max(0, Math.Min(index, names.Length - 1));
    }
}

namespace UnityEngine.Rendering
{
    public enum GraphicsDeviceType { OpenGLES2 = 8, OpenGLES3 = 11, Null = 4, Vulkan = 21 }
}
