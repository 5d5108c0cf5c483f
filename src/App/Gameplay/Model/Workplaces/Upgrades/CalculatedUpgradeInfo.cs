/*
 * Totals for a planned multi-level upgrade, built by GameBalance.GetCalculatedUpgradeInfo and
 * added onto a workplace by ApplyUpgradeInfo.
 */
namespace Mafia.App.Gameplay.Model.Workplaces.Upgrades
{
	public class CalculatedUpgradeInfo
	{
		public long LevelsCount { get; set; }
		/// <summary>
		/// An absolute amount added to Capacity, not a ratio.
		/// </summary>
		public double CapacityBonus { get; set; }
		public long WorkersCountBonus { get; set; }
		public double Price { get; set; }

        public CalculatedUpgradeInfo(long levelsCount, double capacityBonus, long workersCountBonus, double price)
        {
			LevelsCount = levelsCount;
			CapacityBonus = capacityBonus;
			WorkersCountBonus = workersCountBonus;
			Price = price;
		}
    }
}
