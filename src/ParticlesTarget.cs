/*
 * Pulls live particles toward a target point. While enabled it is registered with
 * MonobehaviourManager, whose calls to UpdateObject bend each particle's path late in its life,
 * while PlayFx sets the emission rate and restarts the system.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ParticlesTarget : MonoBehaviour, IUpdated, IMonobehaviour
{
    #region Inspector
    [SerializeField]
    protected Vector3 targetPosition;

    [SerializeField]
    protected ParticleSystem particleSystem;
    #endregion

    /// <summary>
    /// Only the first 200 live particles are read and moved each update.
    /// </summary>
    private ParticleSystem.Particle[] particles = new ParticleSystem.Particle[200];


    public bool IsActive
    {
        get
        {
            return true;
        }
    }

    public float FxSumDurationDelay
    {
        get
        {
            return particleSystem ? particleSystem.main.duration + particleSystem.main.startDelay.constant : 0f;
        }
    }

    private void OnEnable()
    {
        if (MonobehaviourManager.Instance)
        {
            MonobehaviourManager.Instance.RegisterUpdateObject(this);
        }
    }

    private void OnDisable()
    {
        if (MonobehaviourManager.Instance)
        {
            MonobehaviourManager.Instance.UnregisterUpdateObject(this);
        }
    }

    public void SetTarget(Vector3 targetPosition)
    {
        this.targetPosition = targetPosition;
    }

    public void PlayFx(float count)
    {
        if (particleSystem)
        {
            // The requested count becomes the emission rate, limited to 16 through 50, so 100
            // becomes 50.
            count = Mathf.Clamp(count, 16, 50);
            ParticleSystem.EmissionModule emission = particleSystem.emission;
            emission.rateOverTimeMultiplier = count;
            particleSystem.Clear();
            particleSystem.Play();
        }
    }

    public void UpdateObject()
    {
        int particlesCount = particleSystem.GetParticles(particles);
        for (int i = 0; i < particlesCount; i++)
        {
            // Fraction of lifetime elapsed, 0 at birth and 1 at death. Particles pass 30% before
            // being attracted; the blend weight percent^6 is 0.016 at 0.5 and 0.53 at 0.9, so the
            // pull rises sharply near the end.
            float percent = 1f - particles[i].remainingLifetime / particles[i].startLifetime;
            if (percent > 0.3f)
            {
                particles[i].position = Vector3.Lerp(particles[i].position, targetPosition, Mathf.Pow(percent, 6));
            }
        }

        particleSystem.SetParticles(particles, particlesCount);
    }
}
