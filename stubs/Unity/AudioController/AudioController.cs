// Stand-in for Audio Toolkit's AudioController (sound): each call is logged and nothing else happens.
using UnityEngine;

public static class AudioController
{
    /// <summary>
    /// Returns nothing, unlike Audio Toolkit, whose Play returns the playing AudioObject.
    /// </summary>
    public static void Play(string audioID)
    {
        Debug.Log("AudioController.Play(" + audioID + ")");
    }

    public static void PlayMusic(string audioID)
    {
        Debug.Log("AudioController.PlayMusic(" + audioID + ")");
    }

    public static void StopMusic(float fadeOut)
    {
        Debug.Log("AudioController.StopMusic(" + fadeOut + ")");
    }

    public static void MuteSound(bool mute)
    {
        Debug.Log("AudioController.MuteSound(" + mute + ")");
    }

    public static void EnableMusic(bool enable)
    {
        Debug.Log("AudioController.EnableMusic(" + enable + ")");
    }
}
