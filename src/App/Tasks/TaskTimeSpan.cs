namespace Mafia.App.Tasks
{
    /// <summary>
    /// The names are concatenated into stored keys, so renaming a value loses the progress saved
    /// under it.
    /// </summary>
    public enum TaskTimeSpan
    {
        DAY,
        WEEK,
        ETERNAL
    }
}
