/*
 * Picks a diamond prize image by count from the Resources folder, after the base class applies the
 * common prize setup.
 */
using UnityEngine;

namespace Mafia.App.Ui.Prizes
{
    public class DiamondPrizeView : PrizeView
    {
        private const string PRIZE_ICONS_FOLDER = "Graphics/Prizes/";

        public override void SetPrizeItem(PrizeItem prizeItem)
        {
            base.SetPrizeItem(prizeItem);

            string imageName;

            // Thresholds are checked from the largest down. 30 or more gives the handbag, so the
            // regular 30 and the special 100 surprises both do. 10 gives the necklace, 3 to 6
            // gives three diamonds, and fewer gives a single diamond.
            if (prizeItem.DiamondsCount >= 30)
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

            // Loads, for example, "Graphics/Prizes/necklace_big". The "_big" suffix is always
            // added.
            _image.sprite = Resources.Load<Sprite>(PRIZE_ICONS_FOLDER + imageName + "_big");
        }
    }
}
