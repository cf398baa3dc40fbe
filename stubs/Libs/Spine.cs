// Stand-in for the Spine runtime (Esoteric Software, namespaces Spine and Spine.Unity): the UI
// skeleton graphic that plays the game's named Spine animations, and the inspector attribute that
// picks an animation name. Nothing is drawn; an animation set on a track runs for DefaultDuration
// seconds of game time (advanced on EngineHost.PostUpdate while the graphic is active), after which
// a non-looping one raises Complete on its TrackEntry. A looping one never ends.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Spine
{
    public class TrackEntry
    {
        internal string animationName;
        internal bool loop;
        internal float trackTime;
        internal bool completed;

        public event AnimationState.TrackEntryDelegate Complete;

        internal void RaiseComplete()
        {
            Complete?.Invoke(this);
        }

        // Reads as the name of the animation it plays.
        public override string ToString()
        {
            return animationName;
        }
    }

    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);

        // The art (and so each animation's real length) is not here; every animation lasts this long.
        public const float DefaultDuration = 1f;

        private static readonly List<AnimationState> playing = new List<AnimationState>();
        internal readonly Spine.Unity.SkeletonGraphic owner;
        private readonly Dictionary<int, TrackEntry> tracks = new Dictionary<int, TrackEntry>();

        static AnimationState()
        {
            EngineHost.PostUpdate += UpdateAll;
            EngineHost.OnReset += playing.Clear;
        }

        internal AnimationState(Spine.Unity.SkeletonGraphic owner)
        {
            this.owner = owner;
        }

        // Replaces what the track was playing; the new animation starts from its beginning.
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            var entry = new TrackEntry { animationName = animationName, loop = loop };
            tracks[trackIndex] = entry;
            if (!playing.Contains(this)) playing.Add(this);
            return entry;
        }

        // Reads as the names of the animations on its tracks (a test sees which toast plays).
        public override string ToString()
        {
            return string.Join(", ", tracks.Values);
        }

        private static void UpdateAll()
        {
            playing.RemoveAll(s => s.owner == null);
            float dt = Time.deltaTime;
            foreach (var state in playing.ToArray())
            {
                // As in Unity, an inactive graphic does not update.
                if (state.owner == null || !state.owner.gameObject.activeInHierarchy) continue;
                foreach (var entry in new List<TrackEntry>(state.tracks.Values))
                {
                    if (entry.loop || entry.completed) continue;
                    entry.trackTime += dt;
                    if (entry.trackTime < DefaultDuration) continue;
                    // A finished animation holds its last frame and completes once.
                    entry.completed = true;
                    try
                    {
                        entry.RaiseComplete();
                    }
                    catch (Exception e)
                    {
                        // As with a script's Update in Unity, one graphic's error spares the others.
                        EngineHost.Report(e);
                    }
                }
            }
        }
    }
}

namespace Spine.Unity
{
    public class SkeletonGraphic : MaskableGraphic
    {
        // Not copied by Instantiate: a copy gets its own state on first use.
        [NonSerialized] private Spine.AnimationState state;

        public Spine.AnimationState AnimationState
        {
            get { return state ?? (state = new Spine.AnimationState(this)); }
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SpineAnimationAttribute : Attribute
    {
        public SpineAnimationAttribute(string startsWith = "", string dataField = "", bool includeNone = true, bool fallbackToTextField = false)
        {
        }
    }
}
