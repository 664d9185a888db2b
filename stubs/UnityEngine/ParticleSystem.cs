// Stand-in for Unity's ParticleSystem (UnityEngine, the old flat API): keeps its settings and whether it
// plays. Nothing is simulated or drawn, so Emit and Clear have nothing to do.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public float emissionRate = 10f;
        public bool enableEmission = true;
        public float startSize = 1f;
        public float startLifetime = 5f;
        public float startSpeed = 5f;
        public float playbackSpeed = 1f;
        public float time;
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }
        public void Clear() { }
        public void Emit(int count) { }
    }
}
