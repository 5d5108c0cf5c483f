/*
 * Holds the mixer groups that sounds are routed to and sets their volumes through exposed mixer
 * parameters named after the enum. Volumes are read from PlayerPrefs at start and tweened with
 * DOTween for fades, and both SFX groups share the "sfx_volume" preference.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Audio;

namespace Mafia.App
{
    public class AudioMixerController : MonoBehaviour
    {
        [SerializeField] private AudioMixer _masterAudioMixer;

        public AudioMixerGroup _masterGroup;
        public AudioMixerGroup _masterSFxConstGroup;
        public AudioMixerGroup _masterSFxGroup;

        public AudioMixerGroup _masterMusicGroup;

        private float _slowMuteStartVolume;

        private void Start()
        {
            _slowMuteStartVolume = 0f;
            // Missing preferences read as 0.
            SetMixerGroupVolume(MasterMixerGroup.MUSIC, PlayerPrefs.GetFloat("music_volume"));
            SetMixerGroupVolume(MasterMixerGroup.SFX, PlayerPrefs.GetFloat("sfx_volume"));
            SetMixerGroupVolume(MasterMixerGroup.SFXCONST, PlayerPrefs.GetFloat("sfx_volume"));
        }

        public void SetMixerGroupVolume(MasterMixerGroup audioMixerGroup, float volume)
        {
            // The parameter name is the enum name in lower case plus "Lvl"; for example, MUSIC
            // gives "musicLvl" and SFXCONST gives "sfxconstLvl", so the mixer must expose a
            // parameter with that exact name.
            var varName = audioMixerGroup.ToString().ToLower() + "Lvl";
            _masterAudioMixer.SetFloat(varName, volume);
        }

        public void SetSlowMuteMixerGroup(MasterMixerGroup audioMixerGroup, float time)
        {
            var varName = audioMixerGroup.ToString().ToLower() + "Lvl";
            // The current value is read into _slowMuteStartVolume before the fade starts.
            _masterAudioMixer.GetFloat(varName, out _slowMuteStartVolume);
            // Tweens the parameter to -80, the bottom of Unity's mixer decibel range, over the
            // given time in seconds.
            _masterAudioMixer.DOSetFloat(varName, -80, time);
        }

        public void SetSlowUnMuteMixerGroup(MasterMixerGroup audioMixerGroup, float time)
        {
            var varName = audioMixerGroup.ToString().ToLower() + "Lvl";
            var stopValue = 0f;
            // NONE and MASTER have no preference, so they fade back to 0.
            switch (audioMixerGroup)
            {
                case MasterMixerGroup.SFX:
                    stopValue = PlayerPrefs.GetFloat("sfx_volume");
                    break;
                case MasterMixerGroup.SFXCONST:
                    stopValue = PlayerPrefs.GetFloat("sfx_volume");
                    break;
                case MasterMixerGroup.MUSIC:
                    stopValue = PlayerPrefs.GetFloat("music_volume");
                    break;
            }

            _masterAudioMixer.DOSetFloat(varName, stopValue, time);
        }

        public AudioMixerGroup GetMixerGroup(MasterMixerGroup masterMixerGroup)
        {
            switch (masterMixerGroup)
            {
                case MasterMixerGroup.SFX:
                    return _masterSFxGroup;
                case MasterMixerGroup.SFXCONST:
                    return _masterSFxConstGroup;
                case MasterMixerGroup.MUSIC:
                    return _masterMusicGroup;
                // NONE and MASTER both route to the master group.
                default:
                    return _masterGroup;
            }
        }

        public enum MasterMixerGroup
        {
            NONE,
            MASTER,
            SFX,
            SFXCONST,
            MUSIC
        }
    }
}
