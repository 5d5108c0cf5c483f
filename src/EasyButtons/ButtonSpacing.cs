using System;

namespace EasyButtons
{
    /// <summary>
    /// Flags that control the spacing of buttons.
    /// </summary>
    [Flags]
    public enum ButtonSpacing
    {
        /// <summary>
        /// Nothing preceding or following check box.
        /// </summary>
        None = 0,
        /// <summary>
        /// Adds a space before the check box.
        /// </summary>
        Before = 1 << 0,
        /// <summary>
        /// Adds a space after the check box.
        /// </summary>
        After = 1 << 1,
    }
}
