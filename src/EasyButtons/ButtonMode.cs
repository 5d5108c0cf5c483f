namespace EasyButtons
{
    /// <summary>
    /// Play mode behavior for methods annotated with [Button].
    /// </summary>
    public enum ButtonMode
    {
        /// <summary>
        /// Button is always enabled.
        /// </summary>
        AlwaysEnabled,

        /// <summary>
        /// Button is enabled only in play mode.
        /// </summary>
        EnabledInPlayMode,

        /// <summary>
        /// Button is disabled in play mode.
        /// </summary>
        DisabledInPlayMode
    }
}
