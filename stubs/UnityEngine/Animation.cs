// Stand-in for Unity's legacy animation (Animation, AnimationState, AnimationClip, WrapMode).
// Nothing is drawn: each clip is only a length, and a playing state's time runs from Time.time
// (times its speed) from the moment it was played or its time was set. A state that is not
// looping stops and rewinds to 0 once its time reaches the clip's length.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Loop = 2 }

    public sealed class AnimationClip : Object
    {
        /// <summary>Seconds; Unity computes it from the clip's curves, here the scene builder sets it.</summary>
        public float length { get; set; }
        public bool legacy { get; set; }
        public WrapMode wrapMode { get; set; }
    }

    public sealed class AnimationState
    {
        private float _from;
        private float _startedAt;
        private float _speed = 1;

        internal AnimationState(AnimationClip clip, string name)
        {
            this.clip = clip;
            this.name = name;
        }

        internal bool Playing;

        /// <summary>Whether it is still playing now (a finished state stops when asked).</summary>
        internal bool Running
        {
            get
            {
                Now();
                return Playing;
            }
        }

        public AnimationClip clip { get; }
        public string name { get; set; }

        public float time
        {
            get => Now();
            set
            {
                _from = value;
                _startedAt = Time.time;
                Now();
            }
        }

        internal void Play()
        {
            Rebase();
            Playing = true;
        }

        internal void Stop()
        {
            Playing = false;
            _from = 0;
        }

        private void Rebase()
        {
            _from = Now();
            _startedAt = Time.time;
        }

        private float Now()
        {
            if (!Playing) return _from;
            float t = _from + (Time.time - _startedAt) * _speed;
            if (clip.wrapMode == WrapMode.Loop || t < clip.length) return t;
            Stop();
            return 0;
        }
    }

    public class Animation : Behaviour
    {
        // Kept in a holder that remembers its Animation, so a clone made by Instantiate gets its
        // own states instead of sharing the original's.
        private sealed class StateList
        {
            public Animation Owner;
            public readonly List<AnimationState> States = new List<AnimationState>();
        }

        private StateList _states;

        /// <summary>The default clip, played by Play().</summary>
        public AnimationClip clip { get; set; }

        private List<AnimationState> States
        {
            get
            {
                if (_states == null || !ReferenceEquals(_states.Owner, this))
                {
                    var copy = new StateList { Owner = this };
                    if (_states != null)
                        copy.States.AddRange(_states.States.Select(s => new AnimationState(s.clip, s.name)));
                    _states = copy;
                }
                return _states.States;
            }
        }

        public AnimationState this[string name] => States.FirstOrDefault(s => s.name == name);

        public bool isPlaying => States.Any(s => s.Running);

        public bool IsPlaying(string name) => this[name] is AnimationState s && s.Running;

        public void AddClip(AnimationClip clip, string newName)
        {
            States.RemoveAll(s => s.name == newName);
            States.Add(new AnimationState(clip, newName));
        }

        /// <summary>Plays the default clip.</summary>
        public bool Play()
        {
            if (clip == null) return false;
            if (this[clip.name] == null) AddClip(clip, clip.name);
            return Play(clip.name);
        }

        /// <summary>Plays the named state from its current time and stops the others; false if there is none.</summary>
        public bool Play(string animation)
        {
            var state = this[animation];
            if (state == null) return false;
            foreach (var other in States.Where(s => s != state)) other.Stop();
            if (!IsPlaying(animation)) state.Play();
            return true;
        }

        /// <summary>Stops every state and rewinds it to 0.</summary>
        public void Stop()
        {
            foreach (var s in States) s.Stop();
        }
    }
}
