/*
 * Plays the attached Animation's clip once after a set delay and reports when it has finished. The
 * clip starts at speed zero, so it holds its first frame during the wait. ShowNow jumps straight
 * to the end and cancels the pending timer.
 */
using System.Collections;
using UnityEngine;

namespace Mafia.App.Comics
{
    public class ComicsAnimationView : MonoBehaviour, IComicsView
    {
        [SerializeField] private float _delay;

        private Animation _anim;
        private bool _shown;

        private void Start()
        {
            _anim = GetComponent<Animation>();
            _anim.wrapMode = WrapMode.Once;
            _anim[_anim.clip.name].speed = 0f;
            _anim.Play();
            StartCoroutine(PlayAnimationDelayed());
        }

        private IEnumerator PlayAnimationDelayed()
        {
            yield return new WaitForSeconds(_delay);
            _anim[_anim.clip.name].speed = 1f;
            yield return new WaitForSeconds(_anim.clip.length);
            // Set only after the full clip length has passed at speed 1, so Shown stays false
            // while the clip is still moving.
            _shown = true;
        }

        public void ShowNow()
        {
            StopAllCoroutines();
            _anim[_anim.clip.name].time = _anim.clip.length;
            _shown = true;
        }

        public bool Shown() => _shown;
    }
}
