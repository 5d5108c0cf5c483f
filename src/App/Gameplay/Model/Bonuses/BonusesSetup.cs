/*
 * Asset holding bonus definitions and bonus sets. GetBonusData maps a runtime bonus back to its
 * definition by matching speed ratio, capacity ratio and place type.
 */
using System.Linq;
using UnityEngine;

namespace Mafia.App.Gameplay.Model.Bonuses
{
    [CreateAssetMenu(fileName = "BonusesSetup", menuName = "Mafia/BonusesSetup")]
    public class BonusesSetup : ScriptableObject
    {
        [SerializeField] private BonusData[] _bonusesData;
        [SerializeField] private BonusSetData[] _bonusesSetData;

        public BonusSetData[] BonusesSetData => _bonusesSetData;
        public BonusData[] BonusesData => _bonusesData;

        public BonusData GetBonusData(Bonus bonus)
        {
            // First returns the earliest matching entry and throws InvalidOperationException when
            // nothing matches.
            return _bonusesData.First(b => 
                    b.SpeedRatio == bonus.SpeedRatio &&
                    b.CapacityRatio == bonus.CapacityRatio &&
                    b.PlaceType == bonus.PlaceType);
        }
    }
}
