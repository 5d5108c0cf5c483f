/*
 * Kinds of manager bonus; None is the zero default, others count from 1.
 */
namespace Mafia.App.Gameplay.Model.Workplaces.Managers
{
    public enum ManagerBonusType
    {
        None,
        Moving,
        Capacity,
        RobberySpeed,
        AdditionalMoney,
        BagActionBonus,
    }
}
