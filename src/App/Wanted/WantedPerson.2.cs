using SimpleSQL;

namespace Mafia.App.Wanted
{
    /// <summary>
    /// One hunt target, stored in the SimpleSQL table.
    /// </summary>
    public class WantedPerson
    {
        [PrimaryKey]
        public int Id { get; set; }
        public WantedPersonViewType ViewType { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Duration and both times are in ticks, with 10,000,000 ticks per second.
        /// </summary>
        public long Duration { get; set; }
        public double Price { get; set; }
        public long DiamondsReward { get; set; }
        public int BonusNumber { get; set; }
        public int BonusesCount { get; set; }
        /// <summary>
        /// Counts ad speed-ups; each raises the parallax speed and the engine pitch again.
        /// </summary>
        public int SearchSpeed { get; set; }

        public long CreateTime { get; set; }
        /// <summary>
        /// UTC ticks when the hunt began; moving it back shortens the remaining time.
        /// </summary>
        public long OperationStartTime { get; set; }
    }
}
