// Plain stand-in of Unity's ParticleSystem and PointEffector2D: state holders, no particles or forces simulated.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        /// <summary>
        /// Time never clears this flag and loop is never read, while Unity stops a non-looping
        /// system by itself.
        /// </summary>
        public bool isPlaying { get; private set; }
        public bool loop { get; set; } = true;

        public void Play(bool withChildren = true)
        {
            isPlaying = true;
            if (withChildren) foreach (ParticleSystem child in Children()) child.isPlaying = true;
        }

        public void Stop(bool withChildren = true)
        {
            isPlaying = false;
            if (withChildren) foreach (ParticleSystem child in Children()) child.isPlaying = false;
        }

        ParticleSystem[] Children() { return GetComponentsInChildren<ParticleSystem>(true); }
    }

    public class PointEffector2D : Behaviour
    {
        public float forceMagnitude { get; set; }
    }
}
