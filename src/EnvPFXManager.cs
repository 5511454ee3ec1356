using UnityEngine;

/// <summary>
/// The ambient particles of the environment (fog wisps, leaves...), played during a run only.
/// </summary>
public class EnvPFXManager : MonoBehaviour
{
    public static EnvPFXManager Instance = null;

    [Header("Environment Particles")]
    [SerializeField] private ParticleSystem[] envParticles;

    private void Awake()
    {
        if (Instance == null) Instance = this;
    }

    public void InitEnvParticles()
    {
        for (int i = 0; i < envParticles.Length; i++)
        {
            envParticles[i].gameObject.SetActive(true);
            envParticles[i].Play();
        }
    }

    public void StopEnvParticles()
    {
        for (int i = 0; i < envParticles.Length; i++)
        {
            envParticles[i].Stop();
            envParticles[i].gameObject.SetActive(false);
        }
    }
}
