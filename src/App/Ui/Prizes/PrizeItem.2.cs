using System;
using Mafia.App.PremShop;
using UnityEngine;

namespace Mafia.App.Ui.Prizes
{
    /// <summary>
    /// Serializable prize description; the counts define what the dialog shows and credits.
    /// </summary>
    [Serializable]
    public class PrizeItem
    {
        [SerializeField] private long _diamondsCount;
        [SerializeField] private long _bonusesCount;
        [SerializeField] private long _durationDivider;
        /// <summary>
        /// Starts as an empty array so Length checks work without a null check on new or
        /// deserialized items.
        /// </summary>
        [SerializeField] private int[] _bonusNumbers = new int[0];
        [SerializeField] private PremPurchaseType _premPurchaseType;
        [SerializeField] private int _bronzeChestsCount;
        [SerializeField] private int _goldChestsCount;
        [SerializeField] private int _platinumChestsCount;
        [SerializeField] private string _image;
        public string Image { get => _image; set => _image = value; }

        /// <summary>
        /// Order decides the type: any chest, more than one bonus, or diamonds together with a
        /// bonus make a pack before single types are checked. A premium type with nothing else is
        /// PREM, and an empty item is NONE.
        /// </summary>
        public PrizeType GetType()
        {
            if (DiamondsCount > 0 && BonusNumbers.Length > 0 ||
                BonusNumbers.Length > 1 || _bronzeChestsCount > 0 || _goldChestsCount > 0 || _platinumChestsCount > 0)
                return PrizeType.PACK;
            if (DiamondsCount > 0)
                return PrizeType.DIAMONDS;
            if (BonusNumbers.Length == 1)
                return PrizeType.BONUS;
            if (PremPurchaseType != PremPurchaseType.NONE)
                return PrizeType.PREM;
            return PrizeType.NONE;
        }

        public long DiamondsCount
        {
            get => _diamondsCount;
            set => _diamondsCount = value;
        }

        public int[] BonusNumbers
        {
            get => _bonusNumbers;
            set => _bonusNumbers = value;
        }

        public long BonusesCount
        {
            get => _bonusesCount;
            set => _bonusesCount = value;
        }

        public long DurationDivider
        {
            get => _durationDivider;
            set => _durationDivider = value;
        }

        public PremPurchaseType PremPurchaseType
        {
            get => _premPurchaseType;
            set => _premPurchaseType = value;
        }

        public int BronzeChestsCount
        {
            get => _bronzeChestsCount;
            set => _bronzeChestsCount = value;
        }

        public int GoldChestsCount
        {
            get => _goldChestsCount;
            set => _goldChestsCount = value;
        }

        public int PlatinumChestsCount
        {
            get => _platinumChestsCount;
            set => _platinumChestsCount = value;
        }
    }
}
