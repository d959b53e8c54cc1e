/*
 * Hands out text through parameterless static methods rather than constants; MainForm reads the
 * VirusTotal key from the registry path and value name two of them return. Some members are built
 * from others, so changing one changes every string composed from it.
 */
namespace Strings
{
    /// <summary>
    /// The program's strings. Each member returns its own name, except where its caller needs a
    /// value of a given form: a registry key, a pattern, a format, a filter or a separator.
    /// </summary>
    internal static class StringPool
    {
        internal static string 옮() => nameof(옮);
        internal static string 옯() => nameof(옯);
        internal static string 옰() => nameof(옰);
        internal static string 옽() => nameof(옽);
        internal static string 완() => nameof(완);
        internal static string 왉() => nameof(왉);
        internal static string 왐() => nameof(왐);
        internal static string 왖() => nameof(왖);
        internal static string 왙() => nameof(왙);
        internal static string 왚() => nameof(왚);
        internal static string 왤() => nameof(왤);
        internal static string 왦() => nameof(왦);
        /// <summary>
        /// Middle segment of the path 욊옰 builds.
        /// </summary>
        internal static string 왮() => "Software";
        internal static string 왴() => nameof(왴);
        internal static string 왹() => nameof(왹);
        internal static string 왺() => nameof(왺);
        internal static string 왼() => nameof(왼);
        internal static string 욅() => nameof(욅);
        /// <summary>
        /// Identifier followed by |*.bmp, the description|pattern form the Filter property of a
        /// Windows Forms file dialog takes, listing files ending in .bmp.
        /// </summary>
        internal static string 욈() => nameof(욈) + "|*.bmp";
        /// <summary>
        /// Full key path in the hive-first form Registry.GetValue needs:
        /// HKEY_CURRENT_USER\Software\ then what 옽 returns; MainForm.ReadApiKey reads the value
        /// named by 옰 under it.
        /// </summary>
        internal static string 욊옰() => "HKEY_CURRENT_USER\\" + 왮() + "\\" + 옽();
        internal static string 욊옲() => nameof(욊옲);
        internal static string 욊옵() => nameof(욊옵);
        internal static string 욊옸() => nameof(욊옸);
        internal static string 욊옹() => nameof(욊옹);
        internal static string 욊옿() => nameof(욊옿);
        internal static string 욊와() => nameof(욊와);
        internal static string 욊왂() => @"^[^@\s]+@[^@\s]+\.[^@\s]+$";
        /// <summary>
        /// nameof keeps this equal to the HideZero setting's name if the property is renamed.
        /// </summary>
        internal static string 욊왈() => nameof(욙.Settings.HideZero);
        internal static string 욊왉() => nameof(욊왉);
        internal static string 욊왎() => nameof(욊왎);
        internal static string 욊왕() => nameof(욊왕);
        internal static string 욊왘() => nameof(욊왘);
        internal static string 욊왣() => nameof(욊왣);
        internal static string 욊왪() => nameof(욊왪);
        internal static string 욊왫() => nameof(욊왫);
        internal static string 욊왴() => nameof(욊왴);
        internal static string 욊왷() => nameof(욊왷);
        internal static string 욊왻() => nameof(욊왻);
        internal static string 욊왼() => nameof(욊왼);
        internal static string 욊왿() => nameof(욊왿);
        internal static string 욊욄() => nameof(욊욄);
        internal static string 욊욋() => nameof(욊욋);
        internal static string 욊욐() => nameof(욊욐);
        internal static string 욊욒() => nameof(욊욒);
        internal static string 욊욚() => nameof(욊욚);
        internal static string 욊욝() => nameof(욊욝);
        internal static string 욊욦() => nameof(욊욦);
        /// <summary>
        /// A single hyphen, the character BitConverter.ToString puts between bytes.
        /// </summary>
        internal static string 욋() => "-";
        internal static string 욖() => nameof(욖);
        internal static string 욤() => nameof(욤);
        internal static string 욪() => "0";
    }
}
