using SimpleSQL;

namespace Mafia.App.Gameplay.Model.Workplaces
{
    /// <summary>
    /// Workplace type where robbery speed bonuses apply.
    /// </summary>
    public class Robbery : Workplace
    {
        public int SkinNumber { get; set; }
    }
}
