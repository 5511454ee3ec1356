/*
 * Plays particle effects from reused objects: PlayPFX keys a shared static dictionary by prefab
 * name, so all prefabs with one name share one RecycleStack, then parents and places the object
 * and starts the ParticleSystem held by its DestroyAfterPFX component.
 */
using UnityEngine;
using System.Collections.Generic;

public class PFXManager : MonoBehaviour
{
    static public PFXManager Instance = null;
    static public Dictionary<string, RecycleStack> recycledPFX = new Dictionary<string, RecycleStack>();

    void Awake()
    {
        if (Instance == null) Instance = this;
    }

    static public ParticleSystem PlayPFX(GameObject _system, Vector3 _position, Transform _parent)
    {
        if (_system == null || _parent == null)
        {
            Debug.Log("SOMETHING IS NULL IN PFX!");
            return null;
        }

        if (!recycledPFX.ContainsKey(_system.name))
        {
            recycledPFX.Add(_system.name, new RecycleStack());
        }

        GameObject pfx = recycledPFX[_system.name].RetrieveOrCreate(_system, true);

        pfx.transform.SetParent(_parent);
        pfx.transform.position = _position;

        ParticleSystem system = pfx.GetComponent<DestroyAfterPFX>().particlesToPlay;

        // A system that is already playing is left running rather than restarted.
        if (system.isStopped)
        {
            system.Play();
        }

        return system;
    }
}
