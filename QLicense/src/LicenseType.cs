using System.ComponentModel;

namespace QLicense
{
    /// <summary>
    /// Types of commercial licenses.
    /// </summary>
    public enum LicenseType
    {
        /// <summary>
        /// Description supplies display text. Unknown is 0, the value of any uninitialised
        /// LicenseType field.
        /// </summary>
        [Description("Unknown")]
        Unknown = 0,

        /// <summary>
        /// Single user license.
        /// </summary>
        [Description("Single")]
        Single = 1,

        /// <summary>
        /// Volume license.
        /// </summary>
        [Description("Volume")]
        Volume = 2,

        /// <summary>
        /// Demonstration license.
        /// </summary>
        [Description("Demonstration")]
        Demo = 3
    }
}
