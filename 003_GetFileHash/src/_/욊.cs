using System.Configuration;
using System.Reflection;

namespace 욙
{
    /// <summary>
    /// The program's identity, its activation address and its current licence.
    /// </summary>
    static class 욊
    {
        public static string AssemblyTitle => Assembly.GetExecutingAssembly().GetCustomAttribute<AssemblyTitleAttribute>().Title;

        public static string AssemblyVersion => Assembly.GetExecutingAssembly().GetName().Version.ToString();

        public static string 왒 => ConfigurationManager.AppSettings["ActivationURL"];

        public static GenericLicense.GenericLicense 욘 { get; set; }
    }
}
