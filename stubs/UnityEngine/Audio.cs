// Stand-in for Unity's AudioSource and AudioClip: nothing is heard; a source plays for its clip's length in unscaled time.
using System;

namespace UnityEngine
{
	public partial class AudioClip : Object
	{
		int _samples, _frequency;

		AudioClip() { }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			AudioClip c = new AudioClip();
			c.name = name;
			c._samples = lengthSamples; c._frequency = frequency;
			return c;
		}

		public float length { get { return _frequency > 0 ? (float)_samples / _frequency : 0f; } }
	}

	public partial class AudioSource : Behaviour
	{
		AudioClip _clip;
		float _pitch = 1f;
		[NonSerialized] bool playing;
		[NonSerialized] float startTime, startPos;

		public float volume = 1f;
		public bool loop;
		public bool playOnAwake = true;

		public AudioClip clip { get { return _clip; } set { if (value != _clip) Stop(); _clip = value; } }

		static float Now { get { return Time.unscaledTime; } }
		float Elapsed { get { return (Now - startTime) * Math.Abs(_pitch); } }

		public float pitch
		{
			get { return _pitch; }
			set { if (playing) { startPos = Position; startTime = Now; } _pitch = value; }
		}

		float Position
		{
			get
			{
				if (!playing) return startPos;
				float p = startPos + Elapsed, len = _clip != null ? _clip.length : 0f;
				return loop && len > 0f ? p % len : Math.Min(p, len);
			}
		}

		public bool isPlaying
		{
			get
			{
				// A disabled source, or one on an inactive object, has stopped.
				if (playing && !(enabled && gameObject.activeInHierarchy)) Stop();
				if (!playing || _clip == null) return false;
				if (!loop && startPos + Elapsed >= _clip.length) { playing = false; startPos = 0f; }
				return playing;
			}
		}

		public float time
		{
			get { return isPlaying ? Position : startPos; }
			set { startPos = value; startTime = Now; }
		}

		public void Play()
		{
			if (_clip == null || !enabled || !gameObject.activeInHierarchy) return;
			// A source that is playing starts over; a stopped one starts where time was set.
			if (playing) startPos = 0f;
			startTime = Now;
			playing = true;
		}

		public void Stop() { playing = false; startPos = 0f; }
	}
}
