/*
 * Stand-in for the Spine runtime's animation state (part of the Spine renderer stand-in, see
 * SkeletonAnimation.cs): tracks of named animations with no skeleton data, so every animation has
 * Duration 0. The next Update ends a non-looping track and raises End.
 */
using System.Collections.Generic;

namespace Spine
{
	public class AnimationState
	{
		public delegate void StartEndDelegate(AnimationState state, int trackIndex);

		public event StartEndDelegate End;

		private readonly List<TrackEntry> tracks = new List<TrackEntry>();

		public TrackEntry GetCurrent(int trackIndex)
		{
			return trackIndex < tracks.Count ? tracks[trackIndex] : null;
		}

		public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
		{
			while (tracks.Count <= trackIndex)
				tracks.Add(null);
			TrackEntry entry = new TrackEntry(new Animation(animationName), loop);
			tracks[trackIndex] = entry;
			return entry;
		}

		public void ClearTrack(int trackIndex)
		{
			if (trackIndex < tracks.Count)
				tracks[trackIndex] = null;
		}

		public void Update(float delta)
		{
			for (int i = 0; i < tracks.Count; i++)
			{
				TrackEntry current = tracks[i];
				if (current == null)
					continue;
				current.Time += delta;
				if (current.Loop)
					continue;
				tracks[i] = null;
				if (End != null)
					End(this, i);
			}
		}
	}

	public class TrackEntry
	{
		public TrackEntry(Animation animation, bool loop)
		{
			Animation = animation;
			Loop = loop;
		}

		public Animation Animation { get; private set; }
		public bool Loop { get; set; }
		public float Time { get; set; }
	}

	public class Animation
	{
		public Animation(string name)
		{
			Name = name;
		}

		public string Name { get; private set; }
		public float Duration { get { return 0; } }
	}

	public class Bone
	{
		public float worldX, worldY;

		public float WorldX { get { return worldX; } }
		public float WorldY { get { return worldY; } }
	}

	// A skeleton without data: it has no bones.
	public class Skeleton
	{
		public Bone FindBone(string boneName)
		{
			return null;
		}
	}
}
