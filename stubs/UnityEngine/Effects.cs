// Stand-in for UnityEngine.Light, ParticleSystem and Gizmos: components and calls with state only (nothing is drawn or simulated).
namespace UnityEngine
{
    public sealed class Light : Behaviour { }

    public sealed class ParticleSystem : Component
    {
        public struct MainModule
        {
            readonly ParticleSystem owner;
            internal MainModule(ParticleSystem owner) { this.owner = owner; }
            public MinMaxCurve startSpeed { get => owner.startSpeed; set => owner.startSpeed = value; }
        }
        public struct MinMaxCurve
        {
            public float constant;
            public MinMaxCurve(float constant) { this.constant = constant; }
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        MinMaxCurve startSpeed = 5f;
        public MainModule main => new MainModule(this);
        public bool isPlaying { get; private set; }
        /// <summary>
        /// Playing lasts until Stop is called; in Unity, isPlaying turns false on its own once a
        /// non-looping system has finished.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawRay(Vector3 from, Vector3 direction) { }
    }
}
