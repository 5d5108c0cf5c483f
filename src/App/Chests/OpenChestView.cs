/*
 * Animates the contents of one chest type. Each reward call copies a template object under this
 * view, sets its label or setup, and sends it along a random arc from a shared start anchor to its
 * slot anchor. Items still in flight are tracked in _movingObjects. When the last one finishes, or
 * Skip finishes them all at once, the handler set by SetMovesCompletedHandler gets _chestType. The
 * copies are also kept in per-type lists, so that MoveItems can later reparent them, fly them to
 * tagged targets and destroy them.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Mafia.App.Gameplay.Model.Bonuses;
using Mafia.App.View;
using Mafia.Library;
using Mafia.Library.View;
using UnityEngine;
using Random = UnityEngine.Random;
using Sequence = DG.Tweening.Sequence;

namespace Mafia.App.Chests
{
    public class OpenChestView : MonoBehaviour
    {
        [SerializeField] private ChestType _chestType;
        [SerializeField] private RectTransform _chestItemStartAnchor;
        [SerializeField] private RectTransform[] _chestItemFinishAnchors;
        [SerializeField] private GameObject _moneyItem;
        [SerializeField] private GameObject _diamondsItem;
        [SerializeField] private GameObject _bonusItem;
        [SerializeField] private GameObject _bonusSetItem;

        private readonly List<GameObject> _moneyItemObjects = new List<GameObject>();
        private readonly List<GameObject> _diamondItemObjects = new List<GameObject>();
        private readonly List<GameObject> _bonusItemObjects = new List<GameObject>();
        private readonly List<GameObject> _bonusSetItemObjects = new List<GameObject>();
        
        private Action<ChestType> _onAllMovesCompleted;
        /// <summary>
        /// Holds one entry for each item whose arc has not finished; an entry is removed in
        /// OnMoveFinished.
        /// </summary>
        private List<Moving> _movingObjects = new List<Moving>();

        public void SetMovesCompletedHandler(Action<ChestType> onAllMovesCompleted)
        {
            _onAllMovesCompleted = onAllMovesCompleted;
        }
        
        public void ShowMoneyMove(double moneyCount, int slot)
        {
            // The template may be inactive, so the copy is parented here and then explicitly
            // activated.
            GameObject item = Instantiate(_moneyItem, transform);
            item.SetActive(true);
            item.GetComponentInChildren<LocalizedText>().SetExactText(LargeNumber.ToString(moneyCount));
            ShowMove(item, slot);
            _moneyItemObjects.Add(item);
        }
        
        public void ShowDiamondsMove(long diamondsCount, int slot)
        {
            GameObject item = Instantiate(_diamondsItem, transform);
            item.SetActive(true);
            item.GetComponentInChildren<LocalizedText>().SetExactText(LargeNumber.ToString(diamondsCount));
            ShowMove(item, slot);
            _diamondItemObjects.Add(item);
        }
        
        public void ShowBonusMove(Bonus bonus, int slot)
        {
            GameObject item = Instantiate(_bonusItem, transform);
            item.SetActive(true);
            item.GetComponentInChildren<BonusUiViewSmall>().Setup(bonus);
            ShowMove(item, slot);
            _bonusItemObjects.Add(item);
        }

        public void ShowBonusSetMove(BonusSetData bonusSet, int slot)
        {
            GameObject item = Instantiate(_bonusSetItem, transform);
            item.SetActive(true);
            item.GetComponentInChildren<ChestBonusSetView>().Setup(bonusSet);
            ShowMove(item, slot);
            _bonusSetItemObjects.Add(item);
        }

        public void Skip()
        {
            // The loop walks backwards because OnMoveFinished removes entries from this list
            // during iteration.
            for (int i = _movingObjects.Count - 1; i >=0 ; --i)
            {
                var moving = _movingObjects[i];
                DOTween.Kill(moving.MovingObject.GetComponent<RectTransform>(), true);
                moving.Sequence.Kill(true);
                // If completing the sequence already ran its callback, Remove returns false here,
                // so the handler still fires only once.
                OnMoveFinished(moving);
            }
        }

        private void ShowMove(GameObject item, int slot)
        {
            RectTransform rt = item.GetComponent<RectTransform>();
            // slot indexes _chestItemFinishAnchors, so each slot must be below that array's
            // length.
            Vector2 finishPos = _chestItemFinishAnchors[slot].anchoredPosition;
            Vector2 startPos = _chestItemStartAnchor.anchoredPosition;
            rt.anchoredPosition = startPos;

            Sequence sequence = DOTween.Sequence();

            var moving = new Moving(item, finishPos, sequence);
            _movingObjects.Add(moving);
            
            float openingDuration = Random.Range(0.4f, 0.8f);
            // The first leg pops to a random point near the start. Integer Range excludes its
            // maximum, so x moves by -100..99 and y rises by 200..399 over 0.4–0.8 s. The second
            // leg then eases to the slot over 0.8–1.2 s.
            sequence.Append(rt.DOAnchorPos(startPos + new Vector2(Random.Range(-100, 100), 300 + Random.Range(-100, 100)), openingDuration).SetEase(Ease.OutSine));
            sequence.Append(rt.DOAnchorPos(finishPos, Random.Range(0.8f, 1.2f)).SetEase(Ease.InOutSine));
            sequence.onComplete += new TweenCallback(() => OnMoveFinished(moving));

            // The item grows from a tenth of its size to full size over the same time as the first
            // leg.
            rt.localScale = new Vector3(0.1f, 0.1f, 0.1f);
            rt.DOScale(1f, openingDuration);

        }
        
        public void MoveItems()
        {
            GameObject mainCanvas = GameObject.FindWithTag("MainCanvas");

            if (_moneyItemObjects.Count != 0)
            {
                foreach (GameObject item in _moneyItemObjects)
                {
                    // Each item is moved under the MainCanvas-tagged object before its flight
                    // starts.
                    item.transform.parent = mainCanvas.transform;
                    Move(item, "MoneyTarget");
                }
            }
            
            if (_diamondItemObjects.Count != 0)
            {
                foreach (GameObject item in _diamondItemObjects)
                {
                    item.transform.parent = mainCanvas.transform;
                    Move(item, "diamondTarget");
                }
            }
            
            if (_bonusItemObjects.Count != 0)
            {
                foreach (GameObject item in _bonusItemObjects)
                {
                    item.transform.parent = mainCanvas.transform;
                    Move(item, "bonusTarget");
                }
            }
            
            if (_bonusSetItemObjects.Count != 0)
            {
                foreach (GameObject item in _bonusSetItemObjects)
                {
                    item.transform.parent = mainCanvas.transform;
                    Move(item, "bonusTarget");
                }
            }
            
        }

        private void Move(GameObject item, string target)
        {
            // Each flight takes one second to the world position of the object with the given tag,
            // then detaches and destroys the item.
            item.transform.DOMove(GameObject.FindWithTag(target).transform.position, 1.0f).SetEase(Ease.InSine).onComplete = new TweenCallback(() =>
            {
                item.transform.parent = null;
                Destroy(item); //Destroy flying item after reaching target
            });
            
            Sequence itemScaleSequence = DOTween.Sequence(); //creating flying item scale animation
            // Both scale targets come from the scale at call time, so a scale of 1 grows to 1.2
            // and then shrinks to 0.5 over the same second as the flight.
            itemScaleSequence.Append(item.transform.DOScale(item.transform.localScale.x *1.2f, 0.5f)); //scale up over 0.5 seconds
            itemScaleSequence.Append(item.transform.DOScale(item.transform.localScale.x *0.5f, 0.5f)); //scale down over 0.5 seconds
        }
        
        private void OnMoveFinished(Moving moving)
        {
            // Only the call that actually removes the entry counts, and the handler fires when the
            // list becomes empty. SetMovesCompletedHandler must have been called beforehand.
            if (_movingObjects.Remove(moving))
            {
                if (_movingObjects.Count == 0)
                {
                    _onAllMovesCompleted.Invoke(_chestType);
                }
            }
        }

        /// <summary>
        /// Pairs an item with its arc sequence so Skip can complete both and match the entry in
        /// _movingObjects.
        /// </summary>
        private class Moving
        {
            private readonly GameObject _movingObject;
            private readonly Vector3 _destPoint;
            private readonly Sequence _sequence;

            public Moving(GameObject movingObject, Vector3 destPoint, Sequence sequence)
            {
                _movingObject = movingObject;
                _destPoint = destPoint;
                _sequence = sequence;
            }

            public GameObject MovingObject => _movingObject;

            public Vector3 DestPoint => _destPoint;

            public Sequence Sequence => _sequence;
        }
    }
}
