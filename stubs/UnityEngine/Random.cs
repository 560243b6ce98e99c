// Stand-in for UnityEngine.Random: Range (float inclusive, int max-exclusive), value and a random rotation.
namespace UnityEngine
{
    public static class Random
    {
        static System.Random rng = new System.Random();
        public static float Range(float min, float max) => min + (float)rng.NextDouble() * (max - min);
        public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);
        public static Quaternion rotation => Quaternion.Euler(Range(0f, 360f), Range(0f, 360f), Range(0f, 360f));
    }
}
