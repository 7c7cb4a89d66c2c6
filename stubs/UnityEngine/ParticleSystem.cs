// Stand-in for the Unity engine's ParticleSystem: the playing state is kept; no particles are made.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        private enum PlayState { Stopped, Playing, Paused }

        private PlayState state;

        public bool isPlaying { get { return state == PlayState.Playing; } }

        // Plays this system and the systems below it.
        public void Play()
        {
            foreach (var system in GetComponentsInChildren<ParticleSystem>(true))
            {
                system.state = PlayState.Playing;
            }
        }

        // Stops this system and the systems below it.
        public void Stop()
        {
            foreach (var system in GetComponentsInChildren<ParticleSystem>(true))
            {
                system.state = PlayState.Stopped;
            }
        }

        // Removes every particle; none is made here, so the playing state stays as it is.
        public void Clear()
        {
        }

        // Steps the system forward by t seconds and leaves it paused, as the engine does.
        public void Simulate(float t, bool withChildren, bool restart)
        {
            // This stub ignores t and restart, which Unity uses to advance and restart the system.
            var systems = withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
            foreach (var system in systems)
            {
                system.state = PlayState.Paused;
            }
        }
    }
}
