using System.Configuration;
using System.Reflection;

namespace 욙
{
    /// <summary>
    /// The program's identity, its activation address and its current licence.
    /// </summary>
    static class Globals
    {
        public static string AssemblyTitle => Assembly.GetExecutingAssembly().GetCustomAttribute<AssemblyTitleAttribute>().Title;

        public static string AssemblyVersion => Assembly.GetExecutingAssembly().GetName().Version.ToString();

        public static string ActivationURL => ConfigurationManager.AppSettings["ActivationURL"];

        public static GenericLicense.GenericLicense License { get; set; }
    }
}
