// Stand-in for Unity's engine (audio: clips and sources that print what they play), written for this project's scripts; not the real engine.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum AudioVelocityUpdateMode
	{
		Dynamic = 2
	}

	public sealed class AudioClip : Object
	{
		internal float clipLength;

		public float length { get { return clipLength; } }
	}

	// Play/Stop/Pause/PlayOneShot print a line; a played clip counts as playing until its length
	// has passed in unscaled frame time (counted from time).
	public sealed class AudioSource : Behaviour
	{
		internal static List<AudioSource> playing = new List<AudioSource>();

		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool mute;
		public bool loop;
		public float maxDistance = 500f;
		public float dopplerLevel = 1f;
		public AudioVelocityUpdateMode velocityUpdateMode;
		public float time;

		bool isOn;

		public bool isPlaying { get { return isOn; } }

		public void Play()
		{
			if (clip == null) return;
			Host.Print("[audio] " + gameObject.name + ": play " + clip.name);
			time = 0f;
			isOn = true;
			if (!playing.Contains(this)) playing.Add(this);
		}

		public void Stop()
		{
			if (isOn) Host.Print("[audio] " + gameObject.name + ": stop");
			isOn = false;
			time = 0f;
		}

		public void Pause()
		{
			if (isOn) Host.Print("[audio] " + gameObject.name + ": pause");
			isOn = false;
		}

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			if (clip == null) return;
			Host.Print("[audio] " + gameObject.name + ": oneshot " + clip.name);
		}

		internal override void ResetForClone()
		{
			isOn = false;
		}

		// The audio clocks of a frame.
		internal static void Advance(float seconds)
		{
			foreach (AudioSource s in playing.ToArray())
			{
				if (!s.isOn || s.destroyed || s.clip == null)
				{
					s.isOn = false;
					playing.Remove(s);
					continue;
				}
				s.time += seconds;
				if (s.time < s.clip.length) continue;
				if (s.loop && s.clip.length > 0) s.time %= s.clip.length;
				else
				{
					s.isOn = false;
					s.time = 0f;
					playing.Remove(s);
				}
			}
		}
	}
}
