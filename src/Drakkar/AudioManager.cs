using System;
using UnityEngine;

namespace Drakkar
{
	[Serializable]
	public class SoundFX
	{
		public enum TYPE { SFX, MUSIC, UI }

		public string Clip = "";
		public float Volume = 1;
		public bool Loop;
		public TYPE Type;
	}

	/// <summary>
	/// Plays sounds on channels, one audio source each on the owner's object; each sound plays at
	/// its own volume times the volume of its type.
	/// </summary>
	public class AudioManager
	{
		public enum Channel { MUSIC = 0, CHANNEL3 = 3, NUM_CHANNELS = 4 }

		static readonly float[] typeVolume = { 1, 1, 1 };
		internal readonly AudioSource[] channels;

		public AudioManager(GameObject owner, int channels = 1)
		{
			this.channels = new AudioSource[channels];
			for (int i = 0; i < channels; i++) this.channels[i] = owner.AddComponent<AudioSource>();
		}

		public static void SetTypeVolume(SoundFX.TYPE type, float volume) { typeVolume[(int)type] = volume; }

		public void PlaySound(SoundFX sound, int channel = 0)
		{
			if (sound == null) return;
			AudioSource s = channels[channel];
			s.clip = new AudioClip { name = sound.Clip };
			s.loop = sound.Loop;
			s.volume = sound.Volume * typeVolume[(int)sound.Type];
			s.Play();
		}

		/// <summary>Plays over what the channel is playing.</summary>
		public void AddSound(SoundFX sound, int channel)
		{
			if (sound != null) channels[channel].PlayOneShot(new AudioClip { name = sound.Clip }, sound.Volume * typeVolume[(int)sound.Type]);
		}

		public void AddRandomSound(SoundFX[] sounds, int channel)
		{
			if (sounds != null && sounds.Length > 0) AddSound(sounds[UnityEngine.Random.Range(0, sounds.Length)], channel);
		}

		public void StopSound(int channel) { channels[channel].Stop(); }

		public void SetVolume(int channel, float volume) { channels[channel].volume = volume; }
	}
}
