/*
 * The flying-money effect shown when income is credited: copies of a coin template appear
 * scattered around a point and fly to the object tagged "MoneyTarget", where each is destroyed.
 * The effect only shows; the money itself is credited by the caller.
 */
using DG.Tweening;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Mafia.App.Ui {
	public class IncomeMoneyEffectController : MonoBehaviour {
		private const string MONEY_TARGET_TAG = "MoneyTarget";

		[SerializeField]
		private GameObject _coinPrefab;

		/// <summary>
		/// Spawns count coins within spread units of position, each flying to the money target
		/// over duration seconds. Staggered coins leave one after another across one more
		/// duration; otherwise all leave at once.
		/// </summary>
		public void Show(int count, Vector3 position, int spread, float duration, bool staggered) {
			GameObject target = GameObject.FindWithTag(MONEY_TARGET_TAG);
			Vector3 targetPosition = target.transform.position;

			for (int i = 0; i < count; i++) {
				GameObject coin = Instantiate(_coinPrefab, transform);
				coin.SetActive(true);
				coin.transform.position = position + (Vector3) (Random.insideUnitCircle * spread);

				float delay = staggered ? duration * i / count : 0f;
				coin.transform.DOMove(targetPosition, duration).SetDelay(delay).SetEase(Ease.InSine)
					.OnComplete(() => Destroy(coin));
			}
		}
	}
}
