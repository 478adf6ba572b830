// Stand-in for the Spine runtime (skeletal animation), not the runtime: no skeleton art is shipped, so
// the scene gives each SkeletonAnimation the names, lengths and event times of its animations. The
// state plays them by time and raises an animation's events as it passes them.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Spine
{
    public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Event e);

    public class EventData
    {
        public readonly string Name;
        public EventData(string name) { Name = name; }
    }

    public class Event
    {
        public readonly EventData Data;
        public readonly float Time;
        public Event(float time, EventData data) { Time = time; Data = data; }
    }

    public class Animation
    {
        public readonly string name;
        public readonly float duration;
        public readonly Event[] events;
        public Animation(string name, float duration, params Event[] events) { this.name = name; this.duration = duration; this.events = events; }
    }

    public class TrackEntry
    {
        public Animation animation;
        public bool loop;
        public float time;
    }

    public class Skeleton
    {
        public bool flipX;
        public bool FlipX { get => flipX; set => flipX = value; }
        public Color color = Color.white;
        public void SetColor(Color color) => this.color = color;
    }

    public class AnimationState
    {
        readonly Animation[] animations;
        readonly Dictionary<int, TrackEntry> tracks = new Dictionary<int, TrackEntry>();
        public event TrackEntryEventDelegate Event;

        public AnimationState(Animation[] animations) { this.animations = animations; }

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            var animation = animations.FirstOrDefault(a => a.name == animationName) ?? throw new ArgumentException("Animation not found: " + animationName);
            return tracks[trackIndex] = new TrackEntry { animation = animation, loop = loop };
        }

        public TrackEntry GetCurrent(int trackIndex) => tracks.TryGetValue(trackIndex, out var entry) ? entry : null;

        // Raises each event whose time the entry passes, on every loop.
        public void Update(float delta)
        {
            foreach (var pair in tracks.ToArray())
            {
                TrackEntry entry = pair.Value;
                float from = entry.time, duration = entry.animation.duration;
                entry.time += delta;
                int lastLoop = entry.loop && duration > 0 ? (int)(entry.time / duration) : 0;
                for (int loop = entry.loop && duration > 0 ? (int)(from / duration) : 0; loop <= lastLoop; loop++)
                    foreach (var e in entry.animation.events)
                    {
                        float at = e.Time + loop * duration;
                        if (at >= from && at < entry.time && GetCurrent(pair.Key) == entry) Event?.Invoke(entry, e);
                    }
            }
        }
    }
}

namespace Spine.Unity
{
    public class SkeletonAnimation : MonoBehaviour
    {
        public Spine.Animation[] animations = new Spine.Animation[0];
        public Spine.AnimationState state;
        public Skeleton skeleton;
        public string AnimationName => state.GetCurrent(0)?.animation.name;

        void Awake()
        {
            state = new Spine.AnimationState(animations);
            skeleton = new Skeleton();
        }

        void Update() => state.Update(UnityEngine.Time.deltaTime);
    }

    public class SpineAnimation : Attribute { }
    public class SpineEvent : Attribute { }
}
