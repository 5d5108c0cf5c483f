/*
 * Doubles delivery income when the X2 active income premium purchase is owned. Each dropped bag
 * with a positive amount credits that amount again and plays a pooled popup. Awake builds the pool
 * from the template view and hides the template. Each popup scales to 1.2 over 0.5 s and fires the
 * income money effect when that step ends. It then shrinks to 0.1 in 0.1 s, is deactivated and
 * goes back to the pool.
 */
using DG.Tweening;
using Mafia.App.Gameplay.Model;
using Mafia.App.PremShop;
using Mafia.App.Ui;
using Mafia.Library.Collections;
using static Mafia.Library.Common.Context;
using UnityEngine;

namespace Mafia.App.Gameplay
{
    public class ActiveX2Controller : MonoBehaviour
    {
        [SerializeField] private GameObject _x2View;
        [SerializeField] private IncomeMoneyEffectController _effectController;

        private GameObjectPool _x2ObjectsPool;

        private void Awake()
        {
            _x2ObjectsPool = new GameObjectPool(_x2View, transform);
            
            _x2View.SetActive(false);
        }

        public void OnDeliveringBagDropped(double moneyCount)
        {
            // A zero or negative amount, or a missing purchase, returns before anything is
            // credited or shown.
            if (moneyCount <= 0 || !PremPurchaseUtils.IsPurchased(PremPurchaseType.X2_ACTIVE_INCOME))
            {
                return;
            }

            PlayerState.AppendMoneyCount(moneyCount, 0f);
            SoundPlayer.PlaySound("bonus", AudioMixerController.MasterMixerGroup.SFX, 0.1f);
            
            var x2Object = _x2ObjectsPool.Obtain();
            x2Object.SetActive(true);

            var seq = DOTween.Sequence();
            var creatingSeq = x2Object.transform.DOScale(1.2f, 0.5f);
            creatingSeq.onComplete += () =>
            {
                // The money effect starts at this controller's position, not at the popup's.
                _effectController.Show(10, base.transform.position,
                    80, 0.6f, false);
            };
            seq.Append(creatingSeq);
            seq.Append(x2Object.transform.DOScale(0.1f, 0.1f));
            // Deactivating and freeing the popup in the sequence's completion lets the next bag
            // reuse it, not create a new one.
            seq.onComplete += () =>
            {
                x2Object.gameObject.SetActive(false);
                _x2ObjectsPool.Free(x2Object);
            };
        }
    }
}
