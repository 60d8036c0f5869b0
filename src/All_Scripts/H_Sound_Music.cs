/*
 * Plays game audio in two ways: one-shot 3D clips, each on a temporary object and scaled by
 * SoundVolume, and a single looping music source. The music source is created on first use, kept
 * across scene loads and switched between tracks loaded from Resources by number.
 */
using UnityEngine;

public static class H_Sound_Music
{
    // Music tracks: Resources/Music/Track<n> (AudioClip).
    private const string TrackPath = "Music/Track";

    public static float SoundVolume = 1f;
    public static float MusicVolume = 1f;
    public static int CurrentTrack = -1;

    private static AudioSource music;

    public static void PlayClipAt(AudioClip clip, Vector3 position, float volume, float minDistance, float maxDistance)
    {
        if (clip == null || SoundVolume <= 0f)
            return;
        GameObject go = new GameObject("OneShotAudio " + clip.name);
        go.transform.position = position;
        AudioSource source = go.AddComponent<AudioSource>();
        source.clip = clip;
        source.volume = volume * SoundVolume;
        source.minDistance = minDistance;
        source.maxDistance = maxDistance;
        source.spatialBlend = 1f;
        source.Play();
        // The temporary object removes itself once the clip has had time to play through.
        Object.Destroy(go, clip.length);
    }

    public static void playTrack(int track)
    {
        // Asking for the track already playing does nothing, so it does not restart; the music !=
        // null check lets the first call through even when the track equals the starting -1.
        if (track == CurrentTrack && music != null)
            return;
        CurrentTrack = track;
        if (music == null)
        {
            GameObject go = new GameObject("H_Sound_Music");
            Object.DontDestroyOnLoad(go);
            music = go.AddComponent<AudioSource>();
            music.loop = true;
        }
        music.Stop();
        // A negative track leaves the music stopped but keeps the source; playTrack(-1), for
        // example, silences it.
        if (track < 0)
            return;
        // Track 3, for example, loads "Music/Track3".
        music.clip = Resources.Load<AudioClip>(TrackPath + track);
        music.volume = MusicVolume;
        music.Play();
    }

    public static void SetMusicVolume(float volume)
    {
        MusicVolume = volume;
        if (music != null)
            music.volume = volume;
    }
}
