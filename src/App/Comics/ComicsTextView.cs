/*
 * Types a localized line out character by character in step with a voice clip. Start loads the
 * text by key, lays it out once at full length with auto-sizing, then freezes the font size and
 * clears the text. After _delay, Show takes a random speech clip number from the parent
 * ComicsController's woman or man list, plays that clip, removes the number and sets the duration
 * to the clip length. Update then reveals a growing prefix each frame until the duration is
 * reached, stops the audio and marks the view shown. ShowNow jumps straight to the full text.
 */
using System.Collections;
using static Mafia.Library.Common.Context;
using TMPro;
using UnityEngine;

namespace Mafia.App.Comics
{
    public class ComicsTextView : MonoBehaviour, IComicsView
    {
        [SerializeField] private float _delay;
        [SerializeField] private float _duration = 5;
        [SerializeField] private string _textKey;
        [SerializeField] private bool _isWomanSpeech;

        private TextMeshProUGUI _text;
        private string _localizedString;

        private float _timer;

        private bool _active;
        private bool _shown;

        private AudioSource _audioSource;
        private ComicsController _comicsController;

        private void Start()
        {
            // The direct parent must carry the ComicsController, because the shared clip-number
            // lists are read from it.
            _comicsController = transform.parent.GetComponent<ComicsController>();
            
            _localizedString = LocaleHelper.GetText(_textKey);

            _text = GetComponent<TextMeshProUGUI>();
            _text.SetText(_localizedString);
            // The forced layout sizes the font for the complete string, and turning auto-sizing
            // off afterwards keeps that size while the text grows.
            _text.ForceMeshUpdate();

            _text.enableAutoSizing = false;
            _text.text = "";

            StartCoroutine(Show());
        }

        private IEnumerator Show()
        {
            yield return new WaitForSeconds(_delay);
            
            _active = true;
            
            if (_isWomanSpeech)
            {
                var clipIndex = Random.Range(0, _comicsController.WomanNumbers.Count - 1);
                _audioSource = SoundPlayer.PlaySound(
                    "speech_" + _comicsController.WomanNumbers[clipIndex],
                    AudioMixerController.MasterMixerGroup.SFXCONST, 0.4f);
                // The number is removed from the shared list, so later text views in the same
                // comic pick a different clip.
                _comicsController.WomanNumbers.RemoveAt(clipIndex);
            }
            else
            {
                var clipIndex = Random.Range(0, _comicsController.ManNumbers.Count - 1);
                _audioSource = SoundPlayer.PlaySound(
                    "speech_" + _comicsController.ManNumbers[clipIndex],
                    AudioMixerController.MasterMixerGroup.SFXCONST, 0.4f);
                _comicsController.ManNumbers.RemoveAt(clipIndex);
            }

            // This replaces the serialized _duration, so the reveal lasts exactly as long as the
            // voice clip. The coroutine runs this line in the same frame it sets _active, before
            // Update sees the flag.
            _duration = _audioSource.clip.length;
        }

        private void Update()
        {
            if (_active)
            {
                _timer += Time.deltaTime;

                if (_timer >= _duration)
                {
                    _active = false;
                    // Clamping the timer makes the fraction exactly 1, so the last call below
                    // passes the full length to Substring.
                    _timer = _duration;
                    _shown = true;

                    _audioSource.Stop();
                }

                // Example: a 40-character string, a 2 s duration and a timer of 0.5 s give 40 *
                // 0.25 = 10 visible characters.
                _text.SetText(_localizedString.Substring(0, (int)(_localizedString.Length * (_timer / _duration))));
            }
        }

        public void ShowNow()
        {
            // Stopping the coroutine during the delay means no clip starts and _active is never
            // set.
            StopAllCoroutines();

            _text.SetText(_localizedString);
            _active = false;
            _shown = true;
        }

        public bool Shown()
        {
            return _shown;
        }
    }
}
