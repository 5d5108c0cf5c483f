/*
 * Manager appearance identifiers; None is 0 and each Manger member n has numeric value n.
 */
namespace Mafia.App.Gameplay.Model.Workplaces.Managers
{
    public enum ManagerViewType
    {
        None,

        Manger1,
        Manger2,
        Manger3,
        Manger4,
        Manger5,
        Manger6,
        Manger7,
        Manger8,
        Manger9,
        Manger10
    }
}
