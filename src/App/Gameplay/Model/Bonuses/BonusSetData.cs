/*
 * Describes a bonus set: three bonus items, a full image and a price in diamonds. Values come
 * either from the five-argument constructor or from Unity's serializer filling the private fields.
 * The properties only read those fields, so this class offers no way to change a set after
 * creation.
 */
using System;
using UnityEngine;

namespace Mafia.App.Gameplay.Model.Bonuses
{
    [Serializable]
    public class BonusSetData
    {
        [SerializeField] private BonusSetItem _bonusSetItem1;
        [SerializeField] private BonusSetItem _bonusSetItem2;
        [SerializeField] private BonusSetItem _bonusSetItem3;
        [SerializeField] private Sprite _fullImage;
        [SerializeField] private int _priceInDiamonds;

        public BonusSetData(BonusSetItem bonusSetItem1, BonusSetItem bonusSetItem2, BonusSetItem bonusSetItem3, Sprite fullImage, int priceInDiamonds)
        {
            _bonusSetItem1 = bonusSetItem1;
            _bonusSetItem2 = bonusSetItem2;
            _bonusSetItem3 = bonusSetItem3  ;
            _priceInDiamonds = priceInDiamonds;
            _fullImage = fullImage;
        }

        /// <summary>
        /// Leaves every field at its default: null items and image, and a price of zero.
        /// </summary>
        public BonusSetData()
        {
        }

        public BonusSetItem BonusSetItem1 => _bonusSetItem1;
        public BonusSetItem BonusSetItem2 => _bonusSetItem2;
        public BonusSetItem BonusSetItem3 => _bonusSetItem3;
        public int          PriceInDiamonds => _priceInDiamonds;
        public Sprite       FullImage => _fullImage;
    }
}
