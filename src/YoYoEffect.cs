/*
 * Loops a back-and-forth tween on this object while it is enabled. OnEnable starts DelayedCall,
 * which waits _delay seconds and then builds a sequence that moves the object up, or down when
 * _reversed, by _amplitude, optionally joined by a scale to _maxScale and an Image fade to
 * _endAlpha. The sequence loops forever in yoyo mode, so each part plays forward and back.
 * OnDisable kills the sequence, resets the scale to one and clears _playing.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class YoYoEffect : MonoBehaviour
{
    [SerializeField]
    private float _amplitude = 0.05f;
    [SerializeField]
    private float _duration = 3;
    [SerializeField]
    private Ease _easeMove = Ease.OutQuad;
    [SerializeField]
    private float _delay;
    [SerializeField]
    private bool _reversed;
    [SerializeField]
    private bool _withScale;
    [SerializeField]
    private float _maxScale;
    [SerializeField]
    private bool _withAlpha;
    [SerializeField]
    private float _endAlpha;
    [SerializeField]
    private Ease _ease;

    /// <summary>
    /// Checked after the delay, so a disable during the wait leaves the coroutine building nothing.
    /// </summary>
    private bool _playing;
    private Sequence _sequence;

    private void Start()
    {
        
    }

    private void OnEnable()
    {
        _playing = true;
        StartCoroutine(DelayedCall());
    }

    private void OnDisable()
    {
        transform.DOScale(1f, 0f);
        _sequence.Kill();
        _playing = false;
    }

    

    private IEnumerator DelayedCall()
    {
        yield return new WaitForSeconds(_delay);

        if (_playing)
        {
            // The move target comes from the position at the end of the delay, e.g. y 2 with
            // amplitude 0.05 yoyos between 2 and 2.05.
            Vector3 curPos = transform.position;

            _sequence = DOTween.Sequence();

            if (_reversed)
            {
                if (_amplitude != 0)
                {
                    _sequence.Append(
                        transform.DOMoveY(curPos.y - _amplitude, _duration)
                            .SetEase(_easeMove));
                }
                
                if(_withScale)
                {
                    _sequence.Join(transform.DOScale(_maxScale, _duration));
                }

                if(_withAlpha)
                {
                    // Join returns the sequence, so this SetEase applies to the whole sequence,
                    // not only to the fade.
                    _sequence.Join(transform.GetComponent<Image>().DOFade(_endAlpha, _duration))
                         .SetEase(_ease);
                }
            }
            else
            {
                if (_amplitude != 0)
                {
                    _sequence.Append(
                        transform.DOMoveY(curPos.y + _amplitude, _duration)
                            .SetEase(_easeMove));
                }
                
                if(_withScale)
                {
                    _sequence.Join(transform.DOScale(_maxScale, _duration));
                }

                if(_withAlpha)
                {
                    _sequence.Join(transform.GetComponent<Image>().DOFade(_endAlpha, _duration))
                         .SetEase(_ease);
                }
            }
                
            _sequence.SetLoops(-1, LoopType.Yoyo);
        }
    }
    
    /// <summary>
    /// Only adds a listener that disables this component on click, and OnDisable then stops the
    /// loop; without a Button it does nothing.
    /// </summary>
    public void DisableByClick()
    {
        var button = GetComponent<Button>();
        
        if (button != null)
        {
            
            button.onClick.AddListener(() =>
            {
                this.enabled = false;
            });
        }
    }
}
