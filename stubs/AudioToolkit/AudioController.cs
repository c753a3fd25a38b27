// Stand-in for the audio toolkit's AudioController: a plain speaker that remembers and prints. Own code, not the toolkit's.
using System.Collections.Generic;
using UnityEngine;

public static class AudioController
{
    private static readonly HashSet<string> sPlayed = new HashSet<string>();
    private static readonly Dictionary<string, float> sCategoryVolumes = new Dictionary<string, float>();

    /// <summary>The music playing now, or null.</summary>
    public static string Music { get; private set; }
    public static float GlobalVolume { get; private set; } = 1f;

    public static void Play(string audioID)
    {
        sPlayed.Add(audioID);
        Debug.Log("sound: " + audioID);
    }

    public static void PlayMusic(string audioID)
    {
        Music = audioID;
        Debug.Log("music: " + audioID);
    }

    public static void StopMusic(float fadeOut)
    {
        if (Music == null)
        {
            return;
        }
        Music = null;
        Debug.Log("music stops");
    }

    /// <summary>A sound once played counts as playing from then on (loops such as "roll").</summary>
    public static bool IsPlaying(string audioID)
    {
        return sPlayed.Contains(audioID) || audioID == Music;
    }

    public static void SetCategoryVolume(string name, float volume)
    {
        sCategoryVolumes[name] = volume;
    }

    public static float GetCategoryVolume(string name)
    {
        float volume;
        return sCategoryVolumes.TryGetValue(name, out volume) ? volume : 1f;
    }

    public static void SetGlobalVolume(float volume)
    {
        GlobalVolume = volume;
    }

    internal static void HostReset()
    {
        sPlayed.Clear();
        sCategoryVolumes.Clear();
        Music = null;
        GlobalVolume = 1f;
    }
}
