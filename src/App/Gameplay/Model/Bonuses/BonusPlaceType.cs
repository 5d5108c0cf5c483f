/*
 * Kinds of bonus placement, with None as the zero default value.
 */
namespace Mafia.App.Gameplay.Model.Bonuses
{
    public enum BonusPlaceType
    {
        None,
        Location,
        Workplace,
    }
}
