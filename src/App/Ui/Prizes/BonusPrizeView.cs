/*
 * Shows a bonus prize by passing its first bonus and duration divider to a small bonus view, with
 * the bonus count as text.
 */
using Mafia.App.View;
using Mafia.Library.View;
using UnityEngine;

namespace Mafia.App.Ui.Prizes
{
    public class BonusPrizeView : PrizeView
    {
		[SerializeField]
		private BonusUiViewSmall _bonusView;
		[SerializeField]
		private LocalizedText _countText;

		public override void SetPrizeItem(PrizeItem prizeItem)
		{
			base.SetPrizeItem(prizeItem);

			// Only the first entry of BonusNumbers is shown. An empty array would throw here.
			_bonusView.Setup(prizeItem.BonusNumbers[0], prizeItem.DurationDivider);
			_countText.SetText(prizeItem.BonusesCount.ToString ());
		}
	}
}
