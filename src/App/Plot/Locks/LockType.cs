/*
 * Lock kinds with explicit numbers, so reordering keeps values; 3 is unassigned.
 */
namespace Mafia.App.Plot.Locks
{
    public enum LockType
    {
        NONE = 0,
        
        MAP = 1,
        FIRST_UPGRADE = 2,
        SPEED_UP = 4,
        WANTED_PERSONS = 5,
        CHESTS = 6
    }
}
