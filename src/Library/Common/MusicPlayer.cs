/*
 * Plays looping background tracks on the channels of the Channel enum, each with its own
 * AudioSource created in Awake and routed to the mixer's music group in Start. PlayMusic records
 * the requested track and volume per channel, and restarts the source only when music is enabled
 * and the request differs from the record. The record is kept even while music is disabled, so
 * SetEnabled(true) can resume every remembered channel. The enabled flag persists in PlayerPrefs.
 * StopChannel fades a channel out and then forgets it, while StopMusic stops all sources at once
 * and keeps the records.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Mafia.App;
using UnityEngine;
using UnityEngine.Audio;

namespace Mafia.Library.Common
{
    [DisallowMultipleComponent]
    public class MusicPlayer : MonoBehaviour
    {
        public const string PrefName = "MusicPlayer_enabled";

        /// <summary>
        /// Last requested track and volume per channel; an entry is removed only when a StopChannel
        /// fade completes.
        /// </summary>
        private readonly Dictionary<Channel, ChannelData> _chanelDatas = new Dictionary<Channel, ChannelData>();

        /// <summary>
        /// One AudioSource per Channel value, filled in Awake.
        /// </summary>
        private readonly Dictionary<Channel, AudioSource> _sources = new Dictionary<Channel, AudioSource>();

        [SerializeField] private AudioClip[] _audioClips;

        private AudioMixerController _audioMixerController;

        private bool _enabled;

        private void Awake()
        {
            // On a duplicate Context no sources are created, so both dictionaries stay empty.
            if (GetComponent<Context>().Redundant) return;

            // A missing preference defaults to 1, so music is on until it is switched off.
            _enabled = PlayerPrefs.GetInt(PrefName, 1) == 1;

            foreach (var channel in Enum.GetValues(typeof(Channel)).Cast<Channel>())
                _sources[channel] = gameObject.AddComponent(typeof(AudioSource)) as AudioSource;
        }

        public void MusicChangeSpeed(float speed, float duration)
        {
            // The pitch change applies to every channel: a positive duration tweens it, and zero
            // or less sets it at once.
            foreach (var source in _sources)
                if (duration > 0)
                    DOTween.To(() => source.Value.pitch, x => source.Value.pitch = x, speed, duration);
                else
                    source.Value.pitch = speed;
        }

        private void Start()
        {
            // Relies on an AudioMixerController on the same object and takes its music group
            // field.
            _audioMixerController = GetComponent<AudioMixerController>();
            foreach (var source in _sources.Values)
                source.outputAudioMixerGroup = _audioMixerController._masterMusicGroup;
        }

        public void PlayMusic(string musicName, Channel channel, float volume = 0.25f)
        {
            var chanelData = new ChannelData {MusicName = musicName, Volume = volume};
            Debug.Log("[MP] PlayMusic : " + musicName + " ; chanel=" + channel + " ; ");
            // Calling PlayMusic("x", Music, 0.25f) twice leaves the track running, because the
            // second call finds the same name and a volume within 0.0001; asking for 0.3f would
            // restart it.
            if (_enabled)
                if (!_chanelDatas.ContainsKey(channel) ||
                    !musicName.Equals(_chanelDatas[channel].MusicName) ||
                    Math.Abs(_chanelDatas[channel].Volume - volume) > 0.0001f)
                    PlayMusic(channel, chanelData);

            // Stored even when disabled or unchanged, so a later SetEnabled(true) replays the
            // latest request.
            _chanelDatas[channel] = chanelData;
        }

        private void PlayMusic(Channel channel, ChannelData channelData)
        {
            Debug.Log("[MP] PlayMusic 2 : " + channelData.MusicName + "; chanel=" + channel + " ; ");
            try
            {
                // The new track plays from this same source, so the old one stops at once: a fade
                // would silence and stop the new one.
                _sources[channel].Stop();

                // The clip is matched by exact name; if no clip matches, the clip becomes null.
                _sources[channel].clip = _audioClips.FirstOrDefault(audioClip => audioClip.name.Equals(channelData.MusicName));
                _sources[channel].loop = true;
                // The volume is clamped to 0..1, so a request of 1.5 plays at 1.
                _sources[channel].volume = Mathf.Clamp01(channelData.Volume);
                _sources[channel].Play();
            }
            catch (Exception e)
            {
                // Errors, such as a channel with no source, are logged rather than thrown.
                Debug.LogError(e.Message);
            }
        }


        public void StopMusic()
        {
            // Leaves _chanelDatas intact so re-enabling music can resume each channel.
            foreach (var source in _sources.Values)
                if (source.isPlaying)
                    source.Stop();
        }

        public void StopChannel(Channel channel)
        {
            if (_sources[channel].isPlaying)
                SmoothStop(_sources[channel], channel);
        }

        private void SmoothStop(AudioSource audioSource, Channel channel)
        {
            // Fades to zero over 1.5 seconds before stopping; the next PlayMusic on this channel
            // sets the volume again.
            DOTween.To(() => audioSource.volume, x => audioSource.volume = x, 0, 1.5f)
                .onComplete += () =>
            {
                audioSource.Stop();
                _chanelDatas.Remove(channel);
            };
        }

        public void SetEnabled(bool enabled)
        {
            _enabled = enabled;

            PlayerPrefs.SetInt(PrefName, enabled ? 1 : 0);
            // Save writes the preference out at once rather than waiting for application exit.
            PlayerPrefs.Save();

            if (enabled)
            {
                // Remembered channels restart from the beginning of their tracks.
                foreach (var channel in Enum.GetValues(typeof(Channel)).Cast<Channel>())
                    if (_chanelDatas.ContainsKey(channel))
                        PlayMusic(channel, _chanelDatas[channel]);
            }
            else
                StopMusic();
        }

        public bool IsEnabled()
        {
            return _enabled;
        }

        public enum Channel
        {
            Music,
            Ambient
        }

        private class ChannelData
        {
            public string MusicName { get; set; }
            public float Volume { get; set; }
        }
    }
}
