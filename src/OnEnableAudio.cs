/*
 * Plays the Spooky_Tank clip through AudioController every time this object is enabled.
 */
using UnityEngine;

public class OnEnableAudio : MonoBehaviour {

    void OnEnable()
    {
        AudioController.Play("Spooky_Tank");
    }
}
