/*
 * Holds one manhunt target as a SimpleSQL row keyed by Id. Duration and OperationStartTime are in
 * ticks, and their sum gives the search end time.
 */
using SimpleSQL;
using UnityEngine;
using UnityEngine.UI;

namespace Mafia.App.Wanted
{
    public class WantedPerson
    {
        [PrimaryKey] 
        public int Id { get; set; }
        public WantedPersonViewType ViewType { get; set; }
        public string Name { get; set; }
        public long Duration { get; set; }
        public double Price { get; set; }
        public long DiamondsReward { get; set; }
        public int BonusNumber { get; set; }
        public int BonusesCount { get; set; }
        public int SearchSpeed { get; set; }
        public long CreateTime { get; set; }
        public long OperationStartTime { get; set; }
    }
}
