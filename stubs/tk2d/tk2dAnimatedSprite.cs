// Stand-in for 2D Toolkit's animated sprite: a small working replacement written from the scripts' calls.
using System;
using UnityEngine;

/// <summary>
/// A sprite that plays its clips by name. The running clip advances in Update by Time.deltaTime
/// while it plays and is not paused; a clip that plays once stops after frames.Length / ClipFps
/// seconds and then calls animationCompleteDelegate once, with the clip's index in clips.
/// </summary>
public class tk2dAnimatedSprite : tk2dSprite
{
	public delegate void AnimationCompleteDelegate(tk2dAnimatedSprite sprite, int clipId);

	public tk2dSpriteAnimationClip[] clips = new tk2dSpriteAnimationClip[0];

	/// <summary>Index in clips of the default clip, the one Play() starts.</summary>
	public int clipId;

	public AnimationCompleteDelegate animationCompleteDelegate;

	[NonSerialized] tk2dSpriteAnimationClip currentClip;
	[NonSerialized] int currentClipId = -1;
	[NonSerialized] bool playing;
	[NonSerialized] bool paused;
	[NonSerialized] float clipTime;
	[NonSerialized] float clipFps;

	/// <summary>The clip last started; kept when a clip ends, null after Stop.</summary>
	public tk2dSpriteAnimationClip CurrentClip { get { return currentClip; } }

	public bool Paused { get { return paused; } }

	/// <summary>Speed of the running clip; Play resets it to the clip's fps.</summary>
	public float ClipFps
	{
		get { return clipFps; }
		set { clipFps = value; }
	}

	/// <summary>Seconds since the clip started (a looping clip counts within its current loop).</summary>
	public float ClipTimeSeconds { get { return clipTime; } }

	public tk2dSpriteAnimationClip GetClipByName(string name)
	{
		int id = ClipIndex(name);
		return id < 0 ? null : clips[id];
	}

	/// <summary>Starts the default clip from its first frame.</summary>
	public void Play()
	{
		if (clips != null && clipId >= 0 && clipId < clips.Length && clips[clipId] != null) PlayClip(clipId);
	}

	/// <summary>Starts the named clip from its first frame, even when it is the running one; an unknown name does nothing.</summary>
	public void Play(string name)
	{
		int id = ClipIndex(name);
		if (id >= 0) PlayClip(id);
	}

	public void Stop()
	{
		playing = false;
		paused = false;
		currentClip = null;
		currentClipId = -1;
		clipTime = 0;
	}

	public void Pause() { paused = true; }

	public void Resume() { paused = false; }

	void PlayClip(int id)
	{
		currentClip = clips[id];
		currentClipId = id;
		clipFps = currentClip.fps;
		clipTime = 0;
		paused = false;
		playing = true;
	}

	int ClipIndex(string name)
	{
		if (clips == null) return -1;
		for (int i = 0; i < clips.Length; i++)
		{
			if (clips[i] != null && clips[i].name == name) return i;
		}
		return -1;
	}

	void Update()
	{
		if (!playing || paused || currentClip == null) return;
		clipTime += Time.deltaTime;
		int frameCount = currentClip.frames == null ? 0 : currentClip.frames.Length;
		if (currentClip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Once)
		{
			// The engine's frame times add up with float error, so the end is met within 1e-5 s.
			if (clipFps > 0 ? clipTime + 1e-5f < frameCount / clipFps : frameCount > 0) return;
			// State is settled before the call: the delegate may start another clip or replace
			// itself, and nothing here touches the sprite afterwards.
			playing = false;
			if (clipFps > 0) clipTime = frameCount / clipFps;
			AnimationCompleteDelegate complete = animationCompleteDelegate;
			if (complete != null) complete(this, currentClipId);
		}
		else if (clipFps > 0 && frameCount > 0)
		{
			clipTime %= frameCount / clipFps;
		}
	}
}
