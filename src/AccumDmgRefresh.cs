/*
 * Plays one of the tracks 1, 4 or 5, picked at random.
 */
using UnityEngine;

public static class AccumDmgRefresh
{
    private static readonly int[] DiscoverTracks = { 1, 4, 5 };

    public static void Play_Discover_Music()
    {
        H_Sound_Music.playTrack(DiscoverTracks[Random.Range(0, DiscoverTracks.Length)]);
    }
}
