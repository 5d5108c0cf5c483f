/*
 * Moves its object along two legs, from a start point through a middle point to an end point,
 * over a fixed duration, and reports the object when it arrives.
 */
using System;
using DG.Tweening;
using UnityEngine;

namespace Mafia.App.Gameplay.View.Components
{
    public class GameMovingObject : MonoBehaviour
    {
        [SerializeField]
        private float _duration = 1f;


        /// <summary>
        /// Seconds from the start of Move to the arrival callback.
        /// </summary>
        public float Duration => _duration;


        /// <summary>
        /// Each leg takes half the duration. The object is placed at from first, so a move can
        /// start anywhere.
        /// </summary>
        public void Move(Vector3 from, Vector3 via, Vector3 to, Action<GameObject> onArrived)
        {
            transform.position = from;

            Sequence sequence = DOTween.Sequence();
            sequence.Append(transform.DOMove(via, _duration / 2f).SetEase(Ease.OutSine));
            sequence.Append(transform.DOMove(to, _duration / 2f).SetEase(Ease.InSine));
            sequence.onComplete += () => onArrived?.Invoke(gameObject);
        }
    }
}
