using System;

namespace QLicense
{
    /// <summary>
    /// Marks a licence property to be listed in the licence information, with its label and
    /// format.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ShowInLicenseInfoAttribute : Attribute
    {
        public enum FormatType
        {
            Automatic,
            Uppercase,
            Regular,
            LookupEnum,
            String = Regular
        }

        public bool ShowInLicenseInfo { get; }
        public string DisplayAs { get; }
        public FormatType DataFormatType { get; }

        public ShowInLicenseInfoAttribute(bool showInLicenseInfo, string displayAs, FormatType dataFormatType)
        {
            ShowInLicenseInfo = showInLicenseInfo;
            DisplayAs = displayAs;
            DataFormatType = dataFormatType;
        }
    }
}
