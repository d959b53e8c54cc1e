/*
 * Keeps a list of recently used file paths in the current user's registry and mirrors it as items
 * under one menu entry. Each path is a string value named by an integer ("0", "1", ...) under a
 * key built from the program name in the constructor. Adding and removing rebuild the menu through
 * RefreshRecentFilesMenu, which reads whatever values the key holds, while clearing empties the
 * menu directly. Failures in opening or changing the key are written to standard error rather than
 * thrown.
 */
using System;
using Microsoft.Win32;
using System.Windows.Forms;

namespace GetFileHash {
    public class MRUManager {
        /// <summary>
        /// This class manages the MRU (Most Recently Used) file list of an application.
        /// The list is automatically saved to and retrieved from the registry
        /// </summary>
        
        private readonly string programName;
        /// <summary>
        /// Path below HKEY_CURRENT_USER, formatted from the program name.
        /// </summary>
        private readonly string registryKeyPath;
        /// <summary>
        /// Attached to every file item's Click, so the handler receives the clicked item as sender.
        /// </summary>
        private readonly Action<object, EventArgs> onRecentFileClick;
        private readonly Action<object, EventArgs> onClearRecentFilesClick;
        private readonly ToolStripMenuItem parentMenuItem;

        /// <summary>
        /// Throws ArgumentException for a null menu item, a null or empty program name, a name
        /// containing one reserved substring, or a null file handler; the clear handler is
        /// optional. The menu is filled at once from the stored values.
        /// </summary>
        public MRUManager(ToolStripMenuItem parentMenuItem, string nameOfProgram, Action<object, EventArgs> onRecentFileClick, Action<object, EventArgs> onClearRecentFilesClick = null)
        {
            if (parentMenuItem != null
            && !String.IsNullOrEmpty(nameOfProgram)
            && !nameOfProgram.Contains(Strings.StringPool.옮())
            && onRecentFileClick != null) {
                this.parentMenuItem = parentMenuItem;
                programName = nameOfProgram;
                this.onRecentFileClick = onRecentFileClick;
                this.onClearRecentFilesClick = onClearRecentFilesClick; // can be null
                registryKeyPath = String.Format(Strings.StringPool.왐(), programName);
                RefreshRecentFilesMenu();
            } else {
                throw new ArgumentException(Strings.StringPool.왙());
            }
        }

        /// <summary>
        /// Clear recent files
        /// </summary>
        /// <param name="sender">Parameter not used</param>
        /// <param name="e">Parameter not used</param>
        private void ClearRecentFiles_Click(object sender, EventArgs e) {
            try {
                RegistryKey key = Registry.CurrentUser.OpenSubKey(registryKeyPath, true);
                // With no stored key nothing is cleared, and this return also skips the
                // onClearRecentFilesClick callback.
                if (key == null) { return; }
                foreach (string valueName in key.GetValueNames()) {
                    key.DeleteValue(valueName, true);
                }
                key.Close();
                // The key itself stays and only its values go, so later additions start again at
                // name "0".
                parentMenuItem.DropDownItems.Clear();
                parentMenuItem.Enabled = false;
            } catch (Exception ex) {
                Console.Error.WriteLine(ex.ToString());
            }
            // Runs even when the registry work failed and was logged.
            onClearRecentFilesClick?.Invoke(sender, e);
        }

        /// <summary>
        /// Load the register key saved last time
        /// </summary>
        private void RefreshRecentFilesMenu() {
            RegistryKey key;
            string fileName;
            try {
                key = Registry.CurrentUser.OpenSubKey(registryKeyPath, false);
                // No key yet means no history, so the menu entry is disabled.
                if (key == null) { parentMenuItem.Enabled = false; return; }
            } catch (Exception e) {
                Console.Error.WriteLine(Strings.StringPool.왤() + e.ToString());
                return;
            }
            parentMenuItem.DropDownItems.Clear();
            foreach (string i in key.GetValueNames()) {
                // Values that are not strings are skipped.
                fileName = key.GetValue(i, null) as string;
                if (fileName != null) {
                    parentMenuItem.DropDownItems.Add(fileName).Click += new EventHandler(onRecentFileClick.Invoke);
                }
            }
            key.Close();
            // With at least one file, two more items follow whose texts come from the string pool;
            // the second one clears the history.
            if (parentMenuItem.DropDownItems.Count == 0) {
                parentMenuItem.Enabled = false;
            } else {
                parentMenuItem.DropDownItems.Add(Strings.StringPool.욋());
                parentMenuItem.DropDownItems.Add(Strings.StringPool.옯()).Click += ClearRecentFiles_Click;
                parentMenuItem.Enabled = true;
            }
        }

        /// <summary>
        /// Add file to list of recently used files
        /// </summary>
        /// <param name="fileNameWithFullPath"></param>
        public void AddRecentFile(string fileNameWithFullPath) {
            try {
                string fileName;
                // CreateSubKey opens the key, or creates it on first use.
                RegistryKey key = Registry.CurrentUser.CreateSubKey(registryKeyPath, RegistryKeyPermissionCheck.ReadWriteSubTree);
                int i = 0;
                // Probes names "0", "1", ... in order and stores the path under the first free
                // name, or stops without writing once the path is found. Example: with "0" and "2"
                // stored, a new path goes to "1", filling the gap left by a removal.
                while (true) {
                    fileName = key.GetValue(i.ToString(), null) as string;
                    if (fileName == null) {
                        key.SetValue(i.ToString(), fileNameWithFullPath); // save new recent file
                        key.Close();
                        break;
                    } else if (fileName == fileNameWithFullPath) {
                        key.Close();
                        break;
                    }
                    i++;
                }
            } catch (Exception ex) {
                Console.Error.WriteLine(ex.ToString());
            }
            // Update drop down list
            RefreshRecentFilesMenu();
        }

        /// <summary>
        /// Remove file from list of recently used files
        /// </summary>
        /// <param name="fileNameWithFullPath"></param>
        public void RemoveRecentFile(string fileNameWithFullPath) {
            try {
                RegistryKey key = Registry.CurrentUser.OpenSubKey(registryKeyPath, true);
                // Deletes only the first value holding this path and rebuilds the menu; the key is
                // closed afterwards.
                foreach (string i in key.GetValueNames()) {
                    if ((key.GetValue(i, null) as string) == fileNameWithFullPath) {
                        key.DeleteValue(i, true);
                        // Update DropDown menu list
                        RefreshRecentFilesMenu();
                        break;
                    }
                }
                key.Close();
            } catch (Exception ex) {
                Console.Error.WriteLine(ex.ToString());
            }
            // The menu is rebuilt here on every path, including after a logged error, so a
            // successful removal rebuilds it twice.
            RefreshRecentFilesMenu();
        }
    }
}
