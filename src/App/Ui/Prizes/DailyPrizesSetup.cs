/*
 * Asset that holds the ordered daily prize items in the inspector. GetPrizeItems returns the
 * stored array itself rather than a copy.
 */
using UnityEngine;

namespace Mafia.App.Ui.Prizes
{
    [CreateAssetMenu(fileName = "DailyPrizesSetup", menuName = "Mafia/DailyPrizesSetup")]
    public class DailyPrizesSetup : ScriptableObject 
    {
        [SerializeField]
        private DailyPrizeItem[] _dailyPrizeItems;

        public DailyPrizeItem[] GetPrizeItems()
        {
            return _dailyPrizeItems;
        }
    }
}
