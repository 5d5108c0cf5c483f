using SimpleSQL;

namespace Mafia.App.Gameplay.Model.Workplaces
{
    /// <summary>
    /// Workplace type that gets its own capacity curve in GameBalance.
    /// </summary>
    public class Collecting : Workplace
    {
    }
}
