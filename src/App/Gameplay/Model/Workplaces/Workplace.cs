/*
 * A row shared by all workplace kinds. SimpleSQL stores the plain properties and skips the
 * [Ignore] ones, which GameBalance recomputes from Level. Number orders workplaces within a
 * location and drives every price and capacity formula.
 */
using Mafia.App.Ui;
using Mafia.Library;
using SimpleSQL;

namespace Mafia.App.Gameplay.Model.Workplaces
{
    public class Workplace
	{
        [PrimaryKey]
        public int Id { get; set; }
		public Locations.LocationType LocationType { get; set; }
	    public long Level { get; set; }
		public bool Purchased { get; set; }
        public long Number { get; set; }
        public string NameKey { get; set; }
        public int ManagerId { get; set; }
        public int BonusId { get; set; }
        public double BagMoney { get; set; }

	    /// <summary>
	    /// These fields are not stored. Capacity of zero triggers a rebuild in IncomeUtils, and
	    /// ApplyUpgradeInfo keeps them current.
	    /// </summary>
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
