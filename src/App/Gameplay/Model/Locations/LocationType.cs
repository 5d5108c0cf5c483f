namespace Mafia.App.Gameplay.Model.Locations
{
    public enum LocationType
    {
        /// <summary>
        /// None is zero, so it is the default for an unset field.
        /// </summary>
        None,
        City,
        Village,
        Bank,
        /// <summary>
        /// Named by the desert tasks; no scene or data ships for it yet.
        /// </summary>
        Desert,
    }
}
