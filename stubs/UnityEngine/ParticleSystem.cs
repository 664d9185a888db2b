// Stand-in for Unity's ParticleSystem (UnityEngine, the old flat API): keeps its settings and whether it
// plays; Emit and Clear change the particle count. Nothing is simulated or drawn.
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
        public int particleCount { get; private set; }

        public void Play() { isPlaying = true; }
        public void Clear() { particleCount = 0; }
        public void Emit(int count) { particleCount += count; }
    }
}
