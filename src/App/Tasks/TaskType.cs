namespace Mafia.App.Tasks
{
    /// <summary>
    /// The task icons atlas is ordered by these values, and TaskSetup.IconFile names each icon by
    /// its ordinal, so inserting a member shifts the icons of every later one.
    /// </summary>
    public enum TaskType
    {
        COMPLETE_HUNTS,
        BUY_ROBBERY,
        BONUS_USES,
        USE_X50_BONUS,
        UP_ROBBERS_COUNT,
        BUY_UPGRADES,
        BUY_BONUSES,
        BUY_MANAGER,
        EARN_DIAMONDS,
        EARN_MONEY,
        TAKE_ACTIVE_FOR_TIME,
        TAKE_PASSIVE_FOR_TIME,
        OPEN_CHESTS,
        PEOPLE_COUNT,
        GET_DAILY_PRIZES,
        COMPLETE_ALL_DAILY_TASKS,
        COMPLETE_ALL_WEEKLY_TASKS,
        REACH_LVL,
        REACH_CITY_ROBBERIES_COUNT,
        REACH_VILLAGE_ROBBERIES_COUNT,
        REACH_BANK_ROBBERIES_COUNT,
        REACH_DESERT_ROBBERIES_COUNT,
        BUY_VILLAGE_LOCATION,
        BUY_BANK_LOCATION,
        BUY_DESERT_LOCATION,
        WATCH_ALL_COMICSES,
        VISIT_FB,
        VISIT_INST,
        VISIT_VK,
        VISIT_YOUTUBE
    }
}
