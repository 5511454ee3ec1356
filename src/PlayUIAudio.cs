/*
 * Lets UI events play any AudioController clip by passing its name.
 */
using UnityEngine;


public class PlayUIAudio : MonoBehaviour {

    public void PlayClip(string audioToPlay)
    {
        AudioController.Play(audioToPlay);
    }
}
