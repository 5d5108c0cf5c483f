/*
 * Persisted manager row keyed by Id, tied to a location by type and number, holding its look,
 * localization keys and a bonus type with its value.
 */
using Mafia.App.Gameplay.Model.Locations;
using SimpleSQL;

namespace Mafia.App.Gameplay.Model.Workplaces.Managers {
    public class Manager {
        [PrimaryKey]
        public int Id { get; set; }
        public LocationType LocationType { get; set; }
        public long LocationNumber { get; set; }
        public ManagerViewType ViewType { get; set; }
        public string NameKey { get; set; }
        public string HistoryKey { get; set; }
        public ManagerBonusType BonusType { get; set; }
        public float BonusValue { get; set; }
    }
}
