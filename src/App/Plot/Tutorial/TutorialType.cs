/*
 * Tutorial step identifiers; NONE is 0, START is 1, and the rest follow in order.
 */
namespace Mafia.App.Plot.Tutorial
{
    public enum TutorialType
    {
        NONE,
        
        START,

        BYU_ROBBERY,

        CLICK_ON_ROBBER,
        CLICK_ON_COLLECTOR,
        CLICK_ON_DELIVERY_MAN,

        CLICK_ON_MANAGER,
        CLICK_ON_UPGRADES
    }
}
