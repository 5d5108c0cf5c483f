/*
 * Inspector-configurable bonus definition. It holds where the bonus applies, its speed and
 * capacity multipliers, its length in seconds, its diamond price and its sprites.
 */
using System;
using UnityEngine;

namespace Mafia.App.Gameplay.Model.Bonuses {
    [Serializable]
    public class BonusData {
        [SerializeField] private BonusPlaceType _placeType;
        [SerializeField] private float _speedRatio;
        [SerializeField] private double _capacityRatio;
        [SerializeField] private long _durationSeconds;
        [SerializeField] private long _diamondsPrice;
        [SerializeField] private Sprite _bonusImage;
        [SerializeField] private Sprite _starImage;
        [SerializeField] private Sprite _fullImage;

        public BonusData() { }

        /// <summary>
        /// Leaves all three sprites null.
        /// </summary>
        public BonusData(BonusPlaceType placeType, float speedRatio, double capacityRatio, long durationSeconds,
            long diamondsPrice) {
            _placeType = placeType;
            _speedRatio = speedRatio;
            _capacityRatio = capacityRatio;
            _durationSeconds = durationSeconds;
            _diamondsPrice = diamondsPrice;
        }

        public BonusData(BonusPlaceType placeType, float speedRatio, double capacityRatio, long durationSeconds,
            long diamondsPrice, Sprite bonusImage, Sprite starImage, Sprite fullImage) {
            _placeType = placeType;
            _speedRatio = speedRatio;
            _capacityRatio = capacityRatio;
            _durationSeconds = durationSeconds;
            _diamondsPrice = diamondsPrice;
            _bonusImage = bonusImage;
            _starImage = starImage;
            _fullImage = fullImage;
        }

        public BonusPlaceType PlaceType => _placeType;

        public float SpeedRatio => _speedRatio;

        public double CapacityRatio => _capacityRatio;

        /// <summary>
        /// The product of both multipliers: speed 2 with capacity 1.5 gives 3.
        /// </summary>
        public double WholeRatio => _speedRatio * _capacityRatio;

        /// <summary>
        /// Converts the authored seconds to ticks at 10,000,000 per second. For example, 60 seconds
        /// becomes 600,000,000 ticks, the unit that Bonus.Duration and the UTC tick clock use.
        /// </summary>
        public long Duration => _durationSeconds * TimeSpan.TicksPerSecond;

        public long DiamondsPrice => _diamondsPrice;

        public Sprite BonusImage => _bonusImage;

        public Sprite StarImage => _starImage;

        public Sprite FullImage => _fullImage;
    }
}
