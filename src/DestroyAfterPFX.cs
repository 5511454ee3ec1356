using UnityEngine;

/// <summary>
/// Sits on a pooled effect: once its particles have had their lifetime the effect goes back to its
/// PFXManager pool, or is destroyed when it was not spawned through one.
/// </summary>
public class DestroyAfterPFX : MonoBehaviour
{
    [Header("Particles")]
    public ParticleSystem particlesToPlay;

    [Header("Seconds Until Removed")]
    public float lifetime = 2.0f;

    private float timer;

    private void OnEnable()
    {
        timer = lifetime;
    }

    private void Update()
    {
        timer -= Time.deltaTime;

        if (timer > 0)
            return;

        particlesToPlay.Stop();

        if (PFXManager.recycledPFX.ContainsKey(gameObject.name))
        {
            PFXManager.recycledPFX[gameObject.name].Recycle(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }
}
