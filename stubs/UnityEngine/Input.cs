// Stand-in for UnityEngine.Input and KeyCode: a headless player has no keyboard or mouse, so nothing is ever pressed.
namespace UnityEngine
{
    public enum KeyCode { None = 0, Tab = 9, Return = 13, Escape = 27, Space = 32, A = 97, D = 100, S = 115, W = 119, KeypadEnter = 271 }

    public static class Input
    {
        public static bool GetKey(KeyCode key) => false;
        public static bool GetKey(string name) => false;
        public static bool GetKeyDown(KeyCode key) => false;
        public static bool GetButtonDown(string buttonName) => false;
        public static bool GetButtonUp(string buttonName) => false;
        public static float GetAxis(string axisName) => 0f;
    }
}
