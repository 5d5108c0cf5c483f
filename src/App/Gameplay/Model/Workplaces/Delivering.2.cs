using SimpleSQL;

namespace Mafia.App.Gameplay.Model.Workplaces
{
    /// <summary>
    /// Workplace type where a Capacity manager bonus applies.
    /// </summary>
    public class Delivering : Workplace
    {
    }
}
