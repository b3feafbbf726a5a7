// Stand-in for UnityEngine Animator, RuntimeAnimatorController and ParticleSystem: plain holders, nothing animates or emits.
namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
    }

    public class ParticleSystem : Component
    {
        public float startSize = 1f;
        public float startSpeed = 5f;
        public float startLifetime = 5f;

        public bool isPlaying { get; private set; }

        public void Clear()
        {
        }

        public void Play()
        {
            isPlaying = true;
        }
    }
}
