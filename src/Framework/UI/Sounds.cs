using System;
using System.Collections;
using UnityEngine;

namespace CyreLor
{
    /// <summary>
    /// Marks an int field as a sound id of the given mixers.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class SoundMixerSelectorAttribute : Attribute
    {
        public SoundMixer[] Mixers { get; private set; }

        public SoundMixerSelectorAttribute(params SoundMixer[] mixers)
        {
            Mixers = mixers;
        }
    }

    public interface ISoundSettings
    {
    }

    /// <summary>
    /// The sound settings of a window; the farm's windows keep the defaults.
    /// </summary>
    public class SoundSettingsSimple : MonoBehaviour, ISoundSettings
    {
    }
}

namespace CyreLor.Sound
{
    /// <summary>
    /// Plays the sounds of the section Sounds by their index; a sound's value is its length in
    /// seconds, 0 for a loop, which plays until stopped.
    /// </summary>
    public class SoundPlayer : MonoBehaviour
    {
        public static SoundPlayer Instance { get; private set; }

        private void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// The source playing the sound, or null for -1 (no sound).
        /// </summary>
        public AudioSource Play(int soundId)
        {
            ReferenceCollection sounds = References.Section("Sounds");
            if (soundId < 0 || sounds == null || soundId >= sounds.Items.Count)
            {
                return null;
            }
            var sound = (ReferenceValue)sounds.Items[soundId];
            AudioSource source = gameObject.AddComponent<AudioSource>();
            source.clip = Resources.Load<AudioClip>("Sounds/" + sound.Id);
            source.loop = sound.Number <= 0;
            source.Play();
            if (!source.loop)
            {
                StartCoroutine(StopAfter(source, (float)sound.Number));
            }
            return source;
        }

        private static IEnumerator StopAfter(AudioSource source, float seconds)
        {
            yield return new WaitForSeconds(seconds);
            source.Stop();
            Destroy(source);
        }
    }
}
