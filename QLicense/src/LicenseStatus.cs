using System;

namespace QLicense
{
    /// <summary>
    /// Status of the license. Based on a flag mechanism and bitwise operation, a license
    /// can have one or multiple status at the same time.
    /// </summary>
    [Flags]
    public enum LicenseStatus
    {
        /// <summary>
        /// License status could not be determined. Read the associated validation message from the
        /// license details string for more information.
        /// </summary>
        UNDEFINED = 0,

        /// <summary>
        /// The license is valid; all checks have passed.
        /// </summary>
        VALID = 1,

        /// <summary>
        /// One or more check has failed. Read the associated validation message from the license
        /// details string for more information.
        /// </summary>
        INVALID = 1 << 1,

        /// <summary>
        /// One or more date/time checks has failed. Read the associated validation message from the
        /// license details string for more information.
        /// </summary>
        EXPIRED = 1 << 2,

        /// <summary>
        /// A license tampering has been detected. Read the associated validation message from the
        /// license details string for more information.
        /// </summary>
        CRACKED = 1 << 3
    }
}
