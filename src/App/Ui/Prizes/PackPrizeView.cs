/*
 * Chooses a pack prize's icon through a fixed order of checks and loads it as a sprite from the
 * Resources folder under Graphics/Prizes/.
 */
using System;
using UnityEngine;

namespace Mafia.App.Ui.Prizes
{
    public class PackPrizeView : PrizeView
    {
        private const string PRIZE_ICONS_FOLDER = "Graphics/Prizes/";

        public override void SetPrizeItem(PrizeItem prizeItem)
        {
            base.SetPrizeItem(prizeItem);
            string iconName;
            // An explicit image name wins over every count, so an item with Image set and chests
            // still shows that image; null and empty both fall through.
            if (prizeItem.Image != null && prizeItem.Image != "")
            {
                iconName = prizeItem.Image;
            }
            else if (prizeItem.BronzeChestsCount > 0 && prizeItem.GoldChestsCount > 0 && prizeItem.PlatinumChestsCount > 0)
            {
                iconName = "chests";
            }
            else if (prizeItem.BronzeChestsCount > 0)
            {
                iconName = "bronze_chest";
            }
            else if (prizeItem.GoldChestsCount > 0)
            {
                iconName = "gold_chest";
            }  
            else if (prizeItem.PlatinumChestsCount > 0)
            {
                iconName = "platinum_chest";
            }
            else if (prizeItem.BonusNumbers.Length == 3)
            {
                iconName = "small_set";
            }
            else if (prizeItem.BonusNumbers.Length == 2)
            {
                iconName = "two_bonuses";
            }
            else if (prizeItem.BonusNumbers.Length > 3)
            {
                iconName = "get_bonus";
            }
            else if (prizeItem.DiamondsCount >= 30)
            {
                iconName = "diamonds_handbag";
            }
            else if (prizeItem.DiamondsCount >= 15)
            {
                iconName = "diamonds_bag";
            }
            else if (prizeItem.DiamondsCount >= 7)
            {
                iconName = "necklace";
            }
            else if (prizeItem.DiamondsCount >= 3)
            {
                iconName = "three_diamonds";
            }
            else if (prizeItem.DiamondsCount > 0)
            {
                iconName = "diamond";
            }
            else if (prizeItem.MoneyCountMinutes >= 10)
            {
                iconName = "money_3";
            }
            else if (prizeItem.MoneyCountMinutes >= 5)
            {
                iconName = "money_2";
            }
            else if (prizeItem.MoneyCountMinutes > 0)
            {
                iconName = "money_1";
            }
            else
            {
                // Every item that PrizeItem.GetType classes as PACK has diamonds, two or more
                // bonuses, a chest or money, so it reaches an icon before this line.
                throw new SystemException("No icon found for pack");
            }
            _image.sprite = Resources.Load<Sprite>(PRIZE_ICONS_FOLDER + iconName);
        }
    }
}
