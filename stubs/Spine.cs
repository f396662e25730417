// Stand-in for the Spine runtime (Spine, Spine.Unity): skeleton components whose animation
// state advances each frame. Nothing is drawn; an animation lasts 1 s unless the host sets it
// (SkeletonData.Durations), and a track that reaches its end raises Complete.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    public class Animation
    {
        public string Name { get; }
        public float Duration { get; }
        public Animation(string name, float duration) { Name = name; Duration = duration; }
    }

    public class TrackEntry
    {
        public Animation Animation { get; internal set; }
        public bool Loop { get; set; }
        public float TimeScale { get; set; } = 1f;
        public float TrackTime { get; set; }
        public bool IsComplete { get { return TrackTime >= Animation.Duration; } }
        public event AnimationState.TrackEntryDelegate Complete;
        internal void RaiseComplete() { Complete?.Invoke(this); }
    }

    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);
        public event TrackEntryDelegate Complete;
        public float TimeScale { get; set; } = 1f;
        readonly Dictionary<int, TrackEntry> tracks = new Dictionary<int, TrackEntry>();
        readonly Func<string, float> durationOf;

        public AnimationState(Func<string, float> durationOf) { this.durationOf = durationOf; }

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            // Any name is accepted here; Spine throws when the skeleton data has no animation of
            // that name.
            var entry = new TrackEntry { Animation = new Animation(animationName, durationOf(animationName)), Loop = loop };
            tracks[trackIndex] = entry;
            return entry;
        }
        public TrackEntry SetAnimation(int trackIndex, Animation animation, bool loop) { return SetAnimation(trackIndex, animation.Name, loop); }
        public TrackEntry GetCurrent(int trackIndex) { return tracks.TryGetValue(trackIndex, out TrackEntry e) ? e : null; }
        public void ClearTrack(int trackIndex) { tracks.Remove(trackIndex); }

        public void Update(float delta)
        {
            foreach (TrackEntry e in new List<TrackEntry>(tracks.Values))
            {
                float before = e.TrackTime, d = e.Animation.Duration;
                e.TrackTime += delta * TimeScale * e.TimeScale;
                bool completed = d <= 0 ? before == 0 && e.TrackTime > 0
                    : e.Loop ? Math.Floor(e.TrackTime / d) > Math.Floor(before / d) : before < d && e.TrackTime >= d;
                if (completed)
                {
                    e.RaiseComplete();
                    Complete?.Invoke(e);
                }
            }
        }
    }

    public class Skeleton
    {
        public string SkinName { get; private set; } = "default";
        public void SetSkin(string skinName) { SkinName = skinName; }
        /// <summary>
        /// Empty here; Spine resets every slot to its setup pose.
        /// </summary>
        public void SetSlotsToSetupPose() { }
    }
}

namespace Spine.Unity
{
    public class AnimationReferenceAsset : ScriptableObject
    {
        public string animationName = "";
        /// <summary>
        /// Every animation from this asset lasts 1 s here, and SkeletonRenderer.Durations is not
        /// consulted; in Spine the asset gives the skeleton data's own animation with its real
        /// length.
        /// </summary>
        public Spine.Animation Animation { get { return new Spine.Animation(animationName, 1f); } }
        public static implicit operator Spine.Animation(AnimationReferenceAsset asset) { return asset.Animation; }
    }

    public class SkeletonRenderer : Behaviour
    {
        /// <summary>Host: animation lengths in seconds by name; 1 s when absent.</summary>
        public readonly Dictionary<string, float> Durations = new Dictionary<string, float>();
        Spine.AnimationState state;
        public Skeleton Skeleton { get; } = new Skeleton();
        public Spine.AnimationState AnimationState
        {
            get { return state ??= new Spine.AnimationState(n => Durations.TryGetValue(n, out float d) ? d : 1f); }
        }
        internal override void HostUpdate(float deltaTime) { AnimationState.Update(deltaTime); }
    }

    public class SkeletonAnimation : SkeletonRenderer { }
    public class SkeletonGraphic : SkeletonRenderer { }
}
