using Mafia.App.PremShop;
using Mafia.Library.View;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Mafia.App.Ui.Prizes
{
    /// <summary>
    /// Picks a pack icon from the prize contents, checking in a fixed order.
    /// </summary>
    public class PackPrizeView : PrizeView
    {
        private const string PRIZE_ICONS_FOLDER = "Graphics/Prizes/";

        public override void SetPrizeItem(PrizeItem prizeItem)
        {
            base.SetPrizeItem(prizeItem);
            string imageName;
            // A custom image always takes priority over any derived icon.
            if (prizeItem.Image != null && prizeItem.Image != "")
            {
                imageName = prizeItem.Image;
            }
            else if (prizeItem.BronzeChestsCount > 0 && prizeItem.GoldChestsCount > 0 && prizeItem.PlatinumChestsCount > 0)
            {
                imageName = "chests";
            }
            else if (prizeItem.BronzeChestsCount > 0)
            {
                imageName = "bronze_chest";
            }
            else if (prizeItem.GoldChestsCount > 0)
            {
                imageName = "gold_chest";
            }
            else if (prizeItem.PlatinumChestsCount > 0)
            {
                imageName = "platinum_chest";
            }
            else if (prizeItem.BonusNumbers.Length == 3)
            {
                imageName = "small_set";
            }
            else if (prizeItem.BonusNumbers.Length == 2)
            {
                imageName = "two_bonuses";
            }
            else if (prizeItem.BonusNumbers.Length > 3)
            {
                imageName = "get_bonus";
            }
            else if (prizeItem.DiamondsCount >= 30)
            {
                imageName = "diamonds_handbag";
            }
            else if (prizeItem.DiamondsCount >= 15)
            {
                imageName = "diamonds_bag";
            }
            else if (prizeItem.DiamondsCount >= 7)
            {
                imageName = "necklace";
            }
            else if (prizeItem.DiamondsCount >= 3)
            {
                imageName = "three_diamonds";
            }
            else
            {
                imageName = "diamond";
            }

            _image.sprite = Resources.Load<Sprite>(PRIZE_ICONS_FOLDER + imageName);
        }
    }
}
