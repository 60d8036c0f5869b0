// Stand-in for Unity's legacy Animation and AnimationState: play state and per-clip settings held; no clip data, so each clip is of length 0.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode
    {
        Default = 0,
        Once = 1,
        Loop = 2
    }

    public class AnimationState
    {
        public string name;
        public float speed = 1f;
        public float time;
        public float length;
        public WrapMode wrapMode = WrapMode.Default;
    }

    public class Animation : Behaviour
    {
        public WrapMode wrapMode = WrapMode.Default;
        Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        AnimationState playing;
        float startTime;

        // The scene's clips are not here: a state is made for any clip name asked for.
        public AnimationState this[string name]
        {
            get
            {
                if (!states.TryGetValue(name, out AnimationState state))
                {
                    state = new AnimationState { name = name };
                    states[name] = state;
                }
                return state;
            }
        }

        // A looping clip plays until stopped, any other until its length has passed at its speed.
        public bool isPlaying
        {
            get
            {
                if (playing == null)
                    return false;
                WrapMode mode = playing.wrapMode != WrapMode.Default ? playing.wrapMode : wrapMode;
                return mode == WrapMode.Loop || playing.time + (Time.time - startTime) * Mathf.Abs(playing.speed) < playing.length;
            }
        }

        // Plays the default clip, the first one named, else an unnamed one.
        public bool Play()
        {
            AnimationState state = null;
            foreach (AnimationState s in states.Values)
            {
                state = s;
                break;
            }
            playing = state ?? this[""];
            startTime = Time.time;
            return true;
        }

        // A copy made by Instantiate gets its own states and is not playing.
        internal override void ResetState()
        {
            var copies = new Dictionary<string, AnimationState>();
            foreach (var pair in states)
                copies[pair.Key] = new AnimationState { name = pair.Value.name, speed = pair.Value.speed, time = pair.Value.time, length = pair.Value.length, wrapMode = pair.Value.wrapMode };
            states = copies;
            playing = null;
        }

        public void Stop()
        {
            if (playing != null)
                playing.time = 0f;
            playing = null;
        }
    }
}
