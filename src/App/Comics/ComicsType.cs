/*
 * Comic scene identifiers; NONE is 0 and later members count up in declaration order, so START is
 * 3.
 */
namespace Mafia.App.Comics
{
    public enum ComicsType
    {
        NONE,

        PRE_START_1,
        PRE_START_2,

        START,

        HAPPY_END,

        MEET_BOSS,

        MEET_GOVERNOR_MAP_ACCESS,

        VILLAGE_GET_1,
        VILLAGE_GET_2,

        BANK_ROBBERY,
        
        SCIENTIST_SPEED_UP_ACCESS,

        WANTED_PERSONS_ACCESS,

        VILLAGE_10TH_STREET_TASK,

        CHESTS
    }
}
