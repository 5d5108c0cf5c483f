using Mafia.App.Gameplay.Model.Locations;
using Mafia.App.Gameplay.Model.Workplaces.Managers;
using SimpleSQL;

namespace Mafia.App.Gameplay.Model.Workplaces
{
    /// <summary>
    /// A persisted workplace row. Fields marked [Ignore] are not stored and are recalculated by
    /// GameBalance.
    /// </summary>
    public class Workplace
    {
        [PrimaryKey]
        public int Id { get; set; }

        public LocationType LocationType { get; set; }

        public long Level { get; set; }

        public bool Purchased { get; set; }

        public long Number { get; set; }

        public string NameKey { get; set; }
        
        public int ManagerId { get; set; }
        
        public int BonusId { get; set; }
        
        public double BagMoney { get; set; }

        [Ignore]
        public long WorkersCount { get; set; }
        
        [Ignore]
        public double Capacity { get; set; }
        
        [Ignore]
        public double Next1Price { get; set; }
               
        [Ignore]
        public double Next5Price { get; set; }
        
        [Ignore]
        public double Next10Price { get; set; }
    }
}
