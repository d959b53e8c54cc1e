using System.ComponentModel;
using System.Xml.Serialization;

namespace QLicense
{
    /// <summary>
    /// Base of every licence type. A licence is serialised to XML, signed by the issuer and
    /// handed to the client as a Base64 string.
    /// </summary>
    public abstract class LicenseEntity
    {
        /// <summary>
        /// Name of the application the licence is issued for.
        /// </summary>
        [Browsable(false)]
        [XmlElement("AppName")]
        public string AppName { get; set; }

        /// <summary>
        /// Identifier of the machine the licence is issued for, see LicenseHandler.GenerateUID.
        /// </summary>
        [Browsable(false)]
        [XmlElement("UID")]
        public string UID { get; set; }

        /// <summary>
        /// Type of the licence.
        /// </summary>
        [XmlElement("Type")]
        [ShowInLicenseInfo(true, "Type", ShowInLicenseInfoAttribute.FormatType.LookupEnum)]
        public LicenseType Type { get; set; }

        /// <summary>
        /// Checks that depend on the licence type, run after the signature has been verified.
        /// </summary>
        /// <param name="validationMsg"></param>
        /// <returns></returns>
        public abstract LicenseStatus DoExtraValidation(out string validationMsg);
    }
}
