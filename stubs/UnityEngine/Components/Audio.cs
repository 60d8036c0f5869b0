// Stand-in for Unity's AudioSource, AudioClip and AudioListener: play state and settings held; no sound is made.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        // A placeholder clip has no samples.
        public float length => 0f;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public float minDistance = 1f;
        public float maxDistance = 500f;
        public float spatialBlend;
        bool playing;
        float startTime;

        // A clip plays for its length (scaled by pitch), or until stopped when looping.
        public bool isPlaying =>
            playing && (loop || (clip != null && (Time.realtimeSinceStartup - startTime) * Mathf.Abs(pitch) < clip.length));

        public void Play()
        {
            playing = true;
            startTime = Time.realtimeSinceStartup;
        }

        public void Stop() => playing = false;

        internal override void ResetState() => playing = false;
    }

    public class AudioListener : Behaviour
    {
        public static bool pause;
    }
}
