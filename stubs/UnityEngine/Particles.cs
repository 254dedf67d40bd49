// Stand-in for UnityEngine's ParticleSystem: keeps whether it plays; no particles are simulated.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        bool _playing;

        public float duration = 5f;

        // withChildren: the particle systems under this one follow it.
        public void Play() { Play(true); }
        public void Play(bool withChildren) { SetPlaying(true, withChildren); }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren) { SetPlaying(false, withChildren); }

        void SetPlaying(bool playing, bool withChildren)
        {
            if (!withChildren) { _playing = playing; return; }
            foreach (var ps in GetComponentsInChildren<ParticleSystem>(true)) ps._playing = playing;
        }
    }
}
