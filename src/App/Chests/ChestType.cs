/*
 * Chest tiers, with NONE as the zero default ahead of BRONZE, GOLD and PLATINUM.
 */
namespace Mafia.App.Chests
{
    public enum ChestType
    {
        NONE,

        BRONZE,
        GOLD,
        PLATINUM
    }
}
