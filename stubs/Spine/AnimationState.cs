// Stand-in for the Spine runtime's animation state (Spine.AnimationState, TrackEntry, Animation,
// Event, EventData): tracks of entries whose time advances by Update; each animation lasts a fixed
// simulated time (SimulatedData) and raises its named events and Complete as its time passes them.
// No pose is computed and mixing is not simulated.
using System.Collections.Generic;

namespace Spine
{
    public class Animation
    {
        internal Animation(string name, float duration)
        {
            Name = name;
            Duration = duration;
        }

        internal string Name { get; }
        public float Duration { get; }
    }

    public class EventData
    {
        internal EventData(string name) { Name = name; }

        public string Name { get; }
    }

    public class Event
    {
        internal Event(EventData data, float time)
        {
            Data = data;
            Time = time;
        }

        public EventData Data { get; }
        /// Seconds from the animation's start at which the event is keyed.
        internal float Time { get; }
    }

    public class TrackEntry
    {
        internal TrackEntry(Animation animation, bool loop)
        {
            Animation = animation;
            Loop = loop;
        }

        public Animation Animation { get; }
        internal bool Loop { get; }
        internal float TrackTime;
        internal bool Completed;

        public float TimeScale { get; set; } = 1f;
        public float MixDuration { get; set; }
        public bool HoldPrevious { get; set; }
        public float AnimationEnd => Animation.Duration;

        /// Raised when the animation reaches its end: once, or every cycle when looping.
        public event AnimationState.TrackEntryDelegate Complete;

        internal void OnComplete() => Complete?.Invoke(this);
    }

    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);
        public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Spine.Event e);

        private readonly List<TrackEntry> _tracks = new List<TrackEntry>();

        /// Raised with each named event that a playing animation passes.
        public event TrackEntryEventDelegate Event;

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            return SetEntry(trackIndex, new TrackEntry(new Animation(animationName, SimulatedData.DefaultDuration), loop));
        }

        /// Fades the track out to the setup pose: an animation of no length that ends at once.
        public TrackEntry SetEmptyAnimation(int trackIndex, float mixDuration)
        {
            TrackEntry entry = SetEntry(trackIndex, new TrackEntry(new Animation("<empty>", 0f), false));
            entry.MixDuration = mixDuration;
            return entry;
        }

        public void ClearTracks() => _tracks.Clear();

        /// Poses the skeleton with the current animations; true if any animation was applied.
        public bool Apply(Skeleton skeleton) => _tracks.Exists(entry => entry != null);

        private TrackEntry SetEntry(int trackIndex, TrackEntry entry)
        {
            while (_tracks.Count <= trackIndex)
                _tracks.Add(null);
            _tracks[trackIndex] = entry;
            return entry;
        }

        private bool IsCurrent(int trackIndex, TrackEntry entry) =>
            trackIndex < _tracks.Count && _tracks[trackIndex] == entry;

        /// Advances every track by delta seconds (already scaled by the skeleton's timeScale),
        /// raising events and Complete in time order. A handler that replaces or clears the entry
        /// stops its processing; entries set meanwhile start next update.
        internal void Update(float delta)
        {
            TrackEntry[] entries = _tracks.ToArray();
            for (int i = 0; i < entries.Length; i++)
            {
                TrackEntry entry = entries[i];
                if (entry == null || !IsCurrent(i, entry))
                    continue;

                float step = delta * entry.TimeScale;
                if (!(step > 0))
                    continue;
                float from = entry.TrackTime;
                float to = from + step;
                entry.TrackTime = to;
                float duration = entry.Animation.Duration;
                SimulatedData.Events.TryGetValue(entry.Animation.Name, out var keys);

                if (entry.Loop && duration > 0)
                {
                    // Each cycle that [from, to] touches: its events, then its end.
                    for (float cycleStart = (float)System.Math.Floor(from / duration) * duration; cycleStart <= to; cycleStart += duration)
                    {
                        if (!Pass(i, entry, keys, cycleStart, from, to))
                            break;
                        float end = cycleStart + duration;
                        if (end > from && end <= to)
                        {
                            entry.OnComplete();
                            if (!IsCurrent(i, entry) || float.IsInfinity(to))
                                break;
                        }
                    }
                }
                else
                {
                    if (!Pass(i, entry, keys, 0f, from, to))
                        continue;
                    if (!entry.Completed && to >= duration)
                    {
                        entry.Completed = true;
                        entry.OnComplete();
                    }
                }
            }
        }

        /// Raises the events keyed in (from, to] of the cycle starting at cycleStart; false once
        /// a handler has replaced the entry.
        private bool Pass(int trackIndex, TrackEntry entry, (string name, float at)[] keys, float cycleStart, float from, float to)
        {
            if (keys == null)
                return true;
            foreach (var key in keys)
            {
                float time = key.at * entry.Animation.Duration;
                float at = cycleStart + time;
                if (at > from && at <= to)
                {
                    Event?.Invoke(entry, new Spine.Event(new EventData(key.name), time));
                    if (!IsCurrent(trackIndex, entry))
                        return false;
                }
            }
            return true;
        }
    }
}
