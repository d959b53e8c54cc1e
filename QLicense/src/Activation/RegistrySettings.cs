using Microsoft.Win32;

namespace QLicense.Activation
{
    public class RegistrySettings
    {
        /// <summary>
        /// Base path in the Registry where application settings may be saved to or read
        /// from.
        /// </summary>
        private static readonly string basePath = "HKEY_CURRENT_USER\\Software\\Example Software";

        /// <summary>
        /// Read the DataValue from the Registry based on the Key provided.
        /// </summary>
        /// <param name="keyValueName">Key</param>
        /// <returns></returns>
        public static string ReadRegistry(string keyValueName)
        {
            string keyValue = string.Empty;

            if (!string.IsNullOrEmpty(keyValueName))
            {
                // This can still return null: Registry.GetValue gives null when the key is
                // missing, and "as string" gives null for non-string values such as a DWORD. Empty
                // is returned only when the name is empty.
                keyValue = Registry.GetValue(basePath, keyValueName, null) as string;
            }

            return keyValue;
        }

        /// <summary>
        /// Read the DataValue from the Registry based on the KeyPath and Key provided.
        /// </summary>
        /// <param name="keyPathName">KeyPath</param>
        /// <param name="keyValueName">Key</param>
        /// <returns></returns>
        public static string ReadRegistry(string keyPathName, string keyValueName)
        {
            string keyValue = string.Empty;

            if (!string.IsNullOrEmpty(keyPathName) && !string.IsNullOrEmpty(keyValueName))
            {
                // keyPathName is a subkey under basePath. For example, "Licenses" reads from
                // "...\Example Software\Licenses".
                keyValue = Registry.GetValue(string.Format("{0}\\{1}", basePath, keyPathName), keyValueName, null) as string;
            }

            return keyValue;
        }

        /// <summary>
        /// Save the Key and Value to the Registry under the base path.
        /// </summary>
        /// <param name="keyValueName"></param>
        /// <param name="keyValueData"></param>
        public static void WriteRegistry(string keyValueName, string keyValueData)
        {
            // Empty data is skipped, so an existing value cannot be overwritten with an empty
            // string.
            if (!string.IsNullOrEmpty(keyValueName) && !string.IsNullOrEmpty(keyValueData))
            {
                // Registry.SetValue creates the key if it is missing and stores a string value.
                // The write goes under HKEY_CURRENT_USER, so it applies per user.
                Registry.SetValue(basePath, keyValueName, keyValueData);
            }
        }

        /// <summary>
        /// Save the Key and Value to the Registry based upon the KeyPath provided.
        /// </summary>
        /// <param name="keyPathName"></param>
        /// <param name="keyValueName"></param>
        /// <param name="keyValueData"></param>
        public static void WriteRegistry(string keyPathName, string keyValueName, string keyValueData)
        {
            if (!string.IsNullOrEmpty(keyPathName) && !string.IsNullOrEmpty(keyValueName) && !string.IsNullOrEmpty(keyValueData))
            {
                Registry.SetValue(string.Format("{0}\\{1}", basePath, keyPathName), keyValueName, keyValueData);
            }
        }
    }
}
