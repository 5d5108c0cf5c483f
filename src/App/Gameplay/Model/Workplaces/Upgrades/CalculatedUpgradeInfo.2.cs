namespace Mafia.App.Gameplay.Model.Workplaces.Upgrades
{
    /// <summary>
    /// Result of a preview of a multi-level upgrade, which ApplyUpgradeInfo adds onto a workplace.
    /// </summary>
    public class CalculatedUpgradeInfo
    {
        public long LevelsCount {  get; set; }

        public double CapacityBonus { get; set; }

        public long WorkersCountBonus {  get; set; }

        public double Price {  get; set; }

        public CalculatedUpgradeInfo(long levelsCount, double capacityBonus, long workersCountBonus, double price)
        {
            LevelsCount = levelsCount;
            CapacityBonus = capacityBonus;
            WorkersCountBonus = workersCountBonus;
            Price = price;
        }
    }
}
