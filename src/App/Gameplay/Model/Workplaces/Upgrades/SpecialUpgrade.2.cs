namespace Mafia.App.Gameplay.Model.Workplaces.Upgrades
{
    /// <summary>
    /// A fixed bonus tied to a level, looked up by SpecialUpgradesContainer.
    /// </summary>
    public class SpecialUpgrade
    {
        public long Level { get; }

        public double CapacityRatio { get; }

        public long WorkersCountBonus { get; }
        
        public long DiamondsCountBonus { get; }

        public SpecialUpgrade(long level, double capacityRatio, long workersCountBonus, long diamondsCountBonus)
        {
            Level = level;
            CapacityRatio = capacityRatio;
            WorkersCountBonus = workersCountBonus;
            DiamondsCountBonus = diamondsCountBonus;
        }
    }
}
