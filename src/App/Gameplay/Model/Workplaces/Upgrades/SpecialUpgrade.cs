/*
 * A milestone level with its bonuses. GameBalance looks these up through SpecialUpgradesContainer
 * to raise capacity at and after that level and to add its worker bonus.
 */
namespace Mafia.App.Gameplay.Model.Workplaces.Upgrades
{
    public class SpecialUpgrade
    {
        public long Level { get; private set; }
        public double CapacityRatio { get; private set; }
        public long WorkersCountBonus { get; private set; }
        public long DiamondsCountBonus { get; private set; }

        public SpecialUpgrade(long level, double capacityRatio, long workersCountBonus, long diamondsCountBonus)
        {
            Level = level;
            CapacityRatio = capacityRatio;
            WorkersCountBonus = workersCountBonus;
            DiamondsCountBonus = diamondsCountBonus;
        }
    }
}
