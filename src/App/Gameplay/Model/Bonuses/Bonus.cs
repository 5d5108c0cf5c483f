/*
 * Persisted, mutable copy of a bonus the player owns, created from BonusData.
 */
using SimpleSQL;

namespace Mafia.App.Gameplay.Model.Bonuses {
    public class Bonus {
        [PrimaryKey]
        public int Id { get; set; }

        public BonusPlaceType PlaceType { get; set; }
        public float SpeedRatio { get; set; }
        public double CapacityRatio { get; set; }
        /// <summary>
        /// In ticks, copied from BonusData.Duration. When a bonus is paused, BonusesController
        /// overwrites it with the remaining ticks.
        /// </summary>
        public long Duration { get; set; }
        
        /// <summary>
        /// UTC ticks when the bonus was last started. Zero means not running, and BonusesController
        /// stamps the current time when it applies a bonus whose StartTime is zero.
        /// </summary>
        public long StartTime { get; set; }

        public Bonus() { }

        /// <summary>
        /// StartTime stays 0 and Id stays 0, so the bonus counts as not yet started.
        /// </summary>
        public Bonus(BonusData bonusData) {
            PlaceType = bonusData.PlaceType;
            SpeedRatio = bonusData.SpeedRatio;
            CapacityRatio = bonusData.CapacityRatio;
            Duration = bonusData.Duration;
        }
    }
}
