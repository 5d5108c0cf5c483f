/*
 * Slides a UI element in from a random side of its parent. Start records the authored anchored
 * position and moves the element just outside the parent's left or right edge. After _delay it
 * tweens X back over _duration with DOTween, and it marks itself shown once that time has passed.
 * ShowNow cancels the wait and the tween and snaps the element to the authored position.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

namespace Mafia.App.Comics
{
    public class ComicsSlideInView : MonoBehaviour, IComicsView
    {

        [SerializeField] private float _delay;
        [SerializeField] private float _duration = 1;

        private bool _shown;

        private Vector3 _startPosition;
        private RectTransform _rectTransform;

        private void Start()
        {
            _rectTransform = GetComponent<RectTransform>();
            _startPosition = _rectTransform.anchoredPosition;

            // The integer Random.Range excludes its maximum, so this yields 0 or 1. Example with a
            // parent 1000 wide and an element 200 wide: the left start is -1000 - 100 = -1100 and
            // the right start is 1000 + 100 = 1100.
            float newAnchorX = Random.Range(0,2) > 0 
                ? -_rectTransform.parent.GetComponent<RectTransform>().sizeDelta.x - _rectTransform.sizeDelta.x / 2f 
                : _rectTransform.parent.GetComponent<RectTransform>().sizeDelta
                    .x + _rectTransform.sizeDelta.x / 2f;
            
            _rectTransform.anchoredPosition = new Vector3(newAnchorX,
                _startPosition.y, _startPosition.z);
            
            StartCoroutine(PlayAnimationDelayed());
        }

        private IEnumerator PlayAnimationDelayed()
        {
            yield return new WaitForSeconds(_delay);
            
            _rectTransform.DOAnchorPosX(_startPosition.x, _duration);
            
            yield return new WaitForSeconds(_duration);
            _shown = true;
        }

        public void ShowNow()
        {
            // The anchor tween targets this RectTransform, which is the same object as transform,
            // so DOKill stops it before the snap.
            transform.DOKill();
            StopAllCoroutines();
            
            _rectTransform.anchoredPosition = _startPosition;

            _shown = true;
        }

        public bool Shown()
        {
            return _shown;
        }
    }
}
