/*
 * Plays named clips through a fixed pool of audio sources cloned from a prefab, either flat in 2D
 * or at a world point in 3D. A source is picked as the first idle, non-looping one, or else the
 * last in the list. Each source that is used moves to the front, so the last entry is the one used
 * longest ago and is the one cut off when all are busy. The on/off switch is stored in PlayerPrefs
 * and checked before every play.
 */
using System.Collections.Generic;
using System.Linq;
using Mafia.App;
using UnityEngine;
using UnityEngine.Audio;

namespace Mafia.Library.Common
{
    [DisallowMultipleComponent]
    public class SoundPlayer : MonoBehaviour
    {
        public const string PrefName = "SoundPlayer_enabled";

        [SerializeField] private AudioClip[] _clips;
        private bool _enabled;

        [SerializeField] private GameObject _pointAudioSourcePrefab;

        private readonly List<AudioSource> _sources = new List<AudioSource>();

        private void Awake()
        {
            // When the Context reports Redundant, no pool is built and _enabled stays false, so
            // both play methods do nothing.
            if (GetComponent<Context>().Redundant) return;
            
            // A missing key reads as 1, so sound starts out enabled.
            _enabled = PlayerPrefs.GetInt(PrefName, 1) == 1;
            const int poolCapacity = 200;
            for (var i = 0; i < poolCapacity; i++)
            {
                var clone = Instantiate(_pointAudioSourcePrefab, transform);
                var source = clone.GetComponent<AudioSource>();
                source.outputAudioMixerGroup = GetComponent<AudioMixerController>()._masterSFxGroup;
                _sources.Add(source);
            }
        }

        public AudioSource PlaySound(string soundName, AudioMixerController.MasterMixerGroup masterMixerGroup,
            float volume = 0.4f)
        {
            if (_enabled)
                try
                {
                    var source = GetSource();
                    if (source.isPlaying) source.Stop();
                    source.loop = false;
                    // FirstOrDefault leaves the clip null when no clip has that name.
                    source.clip = _clips.FirstOrDefault(clip => clip.name.Equals(soundName));
                    source.outputAudioMixerGroup = GetComponent<AudioMixerController>().GetMixerGroup(masterMixerGroup);
                    source.volume = volume;
                    source.spatialBlend = 0f;
                    source.Play();
                    OnSourceUsed(source);
                    return source;
                }
                catch (System.Exception ex)
                {
                    // Any exception is only logged as a warning, and the method then returns null.
                    Debug.LogWarning(ex.Message);
                }

            return null;
        }

        public void StopLoops()
        {
            foreach (var source in _sources)
            {
                // Clearing the loop flag is what lets GetSource hand these sources out again.
                if (!source.loop) continue;

                source.loop = false;
                source.Stop();
            }
        }

        public void PlaySoundAtPoint(string soundName, Vector3 point,
            AudioMixerController.MasterMixerGroup masterMixerGroup, float volume = 0.5f)
        {
            if (_enabled)
                try
                {
                    var source = GetSource();
                    // The prefab clone must carry a PointAudioSource; without one the next line
                    // throws and the catch below logs it.
                    var pointAudioSource = source.gameObject.GetComponent<PointAudioSource>();
                    pointAudioSource.SetPosition(point);
                    pointAudioSource.volume = volume;
                    if (source.isPlaying) source.Stop();
                    // A full 3D blend lets position and distance shape the sound, whereas
                    // PlaySound uses 0 for flat 2D.
                    source.spatialBlend = 1f;
                    source.outputAudioMixerGroup = GetComponent<AudioMixerController>().GetMixerGroup(masterMixerGroup);
                    source.volume = volume;
                    source.PlayOneShot(_clips.FirstOrDefault(clip => clip.name.Equals(soundName)));
                    OnSourceUsed(source);
                }
                catch (System.Exception ex)
                {
                    Debug.LogWarning(ex.Message);
                }
        }

        private AudioSource GetSource()
        {
            foreach (var source in _sources)
                if (!source.isPlaying && !source.loop)
                    return source;
            // When every source is busy, the least recently used one is reused, and callers stop
            // it before replaying. For example, with [A, B, C] all playing, C is taken and moved
            // to the front as [C, A, B], so B is taken next.
            return _sources.Last();
        }

        private void OnSourceUsed(AudioSource source)
        {
            // Keeps the most recent use at index 0 so that the tail stays the oldest.
            if (_sources[0] != source)
            {
                _sources.Remove(source);
                _sources.Insert(0, source);
            }
        }

        public void SetEnabled(bool enabled)
        {
            _enabled = enabled;
            PlayerPrefs.SetInt(PrefName, enabled ? 1 : 0);
            PlayerPrefs.Save();
            // Disabling also stops whatever is playing; enabling does not resume anything.
            if (!enabled) StopPlayingSounds();
        }

        public bool IsEnabled()
        {
            return _enabled;
        }

        public void StopPlayingSounds()
        {
            foreach (var source in _sources)
                if (source.isPlaying)
                    source.Stop();
        }
    }
}
