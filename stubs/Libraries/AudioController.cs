// Stand-in for the audio library's AudioController: there is no audio device, so Play prints the
// item's name (what the speakers would give) and counts it as playing for a fixed stand-in length.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class AudioController
{
    private const float ItemLength = 2f;
    private static readonly Dictionary<string, string> categories = new Dictionary<string, string>();
    private static readonly List<(string item, float end)> playing = new List<(string, float)>();

    /// <summary>
    /// Stand-in only: the category the scene's audio settings give an item.
    /// </summary>
    public static void SetCategory(string audioID, string category)
    {
        categories[audioID] = category;
    }

    public static void Play(string audioID)
    {
        Console.WriteLine("♪ " + audioID);
        playing.Add((audioID, Time.time + ItemLength));
    }

    public static bool IsPlaying(string audioID) => Playing().Contains(audioID);

    /// <summary>
    /// The category's items fade out over fadeOut seconds.
    /// </summary>
    public static void StopCategory(string categoryName, float fadeOut)
    {
        for (int i = 0; i < playing.Count; i++)
        {
            if (InCategory(playing[i].item, categoryName))
            {
                playing[i] = (playing[i].item, Mathf.Min(playing[i].end, Time.time + fadeOut));
            }
        }
    }

    public static List<string> GetPlayingAudioObjectsInCategory(string categoryName)
    {
        return Playing().Where(item => InCategory(item, categoryName)).ToList();
    }

    private static bool InCategory(string audioID, string category) => categories.TryGetValue(audioID, out string c) && c == category;

    private static IEnumerable<string> Playing()
    {
        playing.RemoveAll(p => p.end <= Time.time);
        return playing.Select(p => p.item);
    }
}
