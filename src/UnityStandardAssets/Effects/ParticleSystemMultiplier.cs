using UnityEngine;

namespace UnityStandardAssets.Effects
{
    public class ParticleSystemMultiplier : MonoBehaviour
    {
        // a simple script to scale the size, speed and lifetime of a particle system
        public float multiplier = 1;

        // Use this for initialization
        private void Start()
        {
            ParticleSystem[] systems = GetComponentsInChildren<ParticleSystem>();
            foreach (ParticleSystem system in systems)
            {
                system.startSize *= multiplier;
                system.startSpeed *= multiplier;
                // Lifetime scales by the midpoint of multiplier and 1, so 2 gives 1.5 times, 0.5
                // gives 0.75.
                system.startLifetime *= Mathf.Lerp(multiplier, 1, 0.5f);
                // Restarts each system so emission uses the new values.
                system.Clear();
                system.Play();
            }
        }
    }
}
