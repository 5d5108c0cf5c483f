/*
 * Holds fixed milestone tables, one per workplace kind, keyed by workplace level, and answers
 * lookups against them. GetData picks the table from the workplace's runtime type. Every public
 * method then filters that table: by exact level, by an inclusive level range, or relative to the
 * workplace's current Level. The three tables share the same keys from 0 to 1200, and the robbery
 * table differs from the others only in its entry at key 50.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mafia.Library.Collections;

namespace Mafia.App.Gameplay.Model.Workplaces.Upgrades {
    public static class SpecialUpgradesContainer {
        /// <summary>
        /// Exact lookup by milestone level; what comes back for a level that is not a key depends
        /// on the GetOrDefault extension.
        /// </summary>
        public static SpecialUpgrade Get(Workplace workplace, long level) {
            return GetData(workplace).GetOrDefault(level);
        }

        /// <summary>
        /// Both bounds are inclusive, so a range of 10 to 100 yields the entries at 10, 50 and 100.
        /// </summary>
        public static IEnumerable<SpecialUpgrade> Get(Workplace workplace, long startLevel, long endLevel) {
            return GetData(workplace).Where(pair => pair.Key >= startLevel && pair.Key <= endLevel).Select(pair => pair.Value);
        }
        
        /// <summary>
        /// Returns the highest milestone at or below the current level: level 75 gives the entry at
        /// 50, and level 100 gives the one at 100. Because key 0 exists, any non-negative level
        /// finds an entry. Only a negative level yields the default pair, whose Value is null.
        /// </summary>
        public static SpecialUpgrade GetPrevWithDiamonds(Workplace workplace) {
            return GetData(workplace).Where(pair => pair.Key <= workplace.Level).OrderBy(pair => pair.Key).LastOrDefault().Value;
        }

        /// <summary>
        /// Returns the lowest milestone strictly above the current level: level 50 and level 75
        /// both give the entry at 100. At level 1200 or higher no key qualifies, and the default
        /// pair's null Value is returned.
        /// </summary>
        public static SpecialUpgrade GetNext(Workplace workplace) {
            return GetData(workplace).Where(pair => pair.Key > workplace.Level).OrderBy(pair => pair.Key).FirstOrDefault().Value;
        }

        /// <summary>
        /// GetPrevWithDiamonds and GetNext sort by key themselves, so the order of entries here
        /// does not affect them.
        /// </summary>
        private static readonly Dictionary<long, SpecialUpgrade> ROBBERY_DATA = new Dictionary<long, SpecialUpgrade> {
                {0, new SpecialUpgrade(1, 1.1, 0, 3)},
                {10, new SpecialUpgrade(10, 2, 0, 3)},
                {50, new SpecialUpgrade(50, 2, 1, 5)},
                {100, new SpecialUpgrade(100, 2, 0, 10)},
            
                {200, new SpecialUpgrade(200, 2, 0, 10)},
                {300, new SpecialUpgrade(300, 2, 0, 10)},
                {400, new SpecialUpgrade(400, 2, 0, 10)},
                {500, new SpecialUpgrade(500, 2, 0, 10)},
                {600, new SpecialUpgrade(600, 2, 0, 10)},
                {700, new SpecialUpgrade(700, 2, 0, 10)},
                {800, new SpecialUpgrade(800, 2, 0, 10)},
                {900, new SpecialUpgrade(900, 2, 0, 10)},
                {1000, new SpecialUpgrade(1000, 2, 0, 10)},
                {1100, new SpecialUpgrade(1100, 2, 0, 10)},
                {1200, new SpecialUpgrade(1200, 2, 0, 10)}
            };
        private static readonly Dictionary<long, SpecialUpgrade> COLLECTING_DATA = new Dictionary<long, SpecialUpgrade> {
                {0, new SpecialUpgrade(1, 1.1, 0, 3)},
                {10, new SpecialUpgrade(10, 2, 0, 3)},
                {50, new SpecialUpgrade(50, 2, 0, 5)},
                {100, new SpecialUpgrade(100, 2, 0, 10)},
            
                {200, new SpecialUpgrade(200, 2, 0, 10)},
                {300, new SpecialUpgrade(300, 2, 0, 10)},
                {400, new SpecialUpgrade(400, 2, 0, 10)},
                {500, new SpecialUpgrade(500, 2, 0, 10)},
                {600, new SpecialUpgrade(600, 2, 0, 10)},
                {700, new SpecialUpgrade(700, 2, 0, 10)},
                {800, new SpecialUpgrade(800, 2, 0, 10)},
                {900, new SpecialUpgrade(900, 2, 0, 10)},
                {1000, new SpecialUpgrade(1000, 2, 0, 10)},
                {1100, new SpecialUpgrade(1100, 2, 0, 10)},
                {1200, new SpecialUpgrade(1200, 2, 0, 10)}
            };
        private static readonly Dictionary<long, SpecialUpgrade> DELIVERING_DATA = new Dictionary<long, SpecialUpgrade> {
            {0, new SpecialUpgrade(1, 1.1, 0, 3)},
            {10, new SpecialUpgrade(10, 2, 0, 3)},
            {50, new SpecialUpgrade(50, 2, 0, 5)},
            {100, new SpecialUpgrade(100, 2, 0, 10)},
            
            {200, new SpecialUpgrade(200, 2, 0, 10)},
            {300, new SpecialUpgrade(300, 2, 0, 10)},
            {400, new SpecialUpgrade(400, 2, 0, 10)},
            {500, new SpecialUpgrade(500, 2, 0, 10)},
            {600, new SpecialUpgrade(600, 2, 0, 10)},
            {700, new SpecialUpgrade(700, 2, 0, 10)},
            {800, new SpecialUpgrade(800, 2, 0, 10)},
            {900, new SpecialUpgrade(900, 2, 0, 10)},
            {1000, new SpecialUpgrade(1000, 2, 0, 10)},
            {1100, new SpecialUpgrade(1100, 2, 0, 10)},
            {1200, new SpecialUpgrade(1200, 2, 0, 10)}
        };

        /// <summary>
        /// The table is chosen by runtime type, so a subclass of Robbery, Collecting or Delivering
        /// gets its base type's table. A null workplace or any other type reaches default and
        /// throws ArgumentException.
        /// </summary>
        private static Dictionary<long, SpecialUpgrade> GetData(Workplace workplace) {
            switch (workplace) {
                case Robbery _:
                    return ROBBERY_DATA;
                
                case Collecting _:
                    return COLLECTING_DATA;
                
                case Delivering _:
                    return DELIVERING_DATA;
                
                default:
                    throw new ArgumentException();
            }
        }
    }
}
