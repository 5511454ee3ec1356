// Stand-in for the audio toolkit's AudioController and the sound device: keeps which sounds play, the category
// and global volumes, mute and pause; no sound is made. A sound's category is its id up to the first '_'
// ("Music_Game" is in "Music").
using System.Collections.Generic;

public static class AudioController
{
    private static readonly HashSet<string> playing = new HashSet<string>();
    private static readonly HashSet<string> paused = new HashSet<string>();
    private static readonly Dictionary<string, float> categoryVolumes = new Dictionary<string, float>();
    private static float globalVolume = 1f;
    private static bool soundMuted;

    public static void Play(string _audioID)
    {
        playing.Add(_audioID);
        paused.Remove(_audioID);
    }

    public static void Stop(string _audioID)
    {
        playing.Remove(_audioID);
        paused.Remove(_audioID);
    }

    // A paused sound still counts as playing: it carries on when unpaused.
    public static bool IsPlaying(string _audioID)
    {
        return playing.Contains(_audioID);
    }

    public static void PauseAll(float _fadeOutTime)
    {
        paused.UnionWith(playing);
    }

    public static void UnpauseAll(float _fadeInTime)
    {
        paused.Clear();
    }

    public static void SetGlobalVolume(float _volume)
    {
        globalVolume = _volume;
    }

    public static float GetGlobalVolume()
    {
        return globalVolume;
    }

    public static void SetCategoryVolume(string _category, float _volume)
    {
        categoryVolumes[_category] = _volume;
    }

    public static void MuteSound(bool _mute)
    {
        soundMuted = _mute;
    }

    public static bool IsSoundMuted()
    {
        return soundMuted;
    }
}
