/*
 * Gives the tests a way to undo registry changes and to drive Windows Forms from the test thread.
 * RegistryGuard records every value under a key below HKEY_CURRENT_USER when built and, when
 * disposed, deletes the key and writes the recorded values back, so it must be created before a
 * test changes that key. Ui pumps messages so that dialogs and asynchronous work can finish while
 * a test waits, and finds controls by name. The assembly attribute runs tests one at a time, since
 * they share registry keys, settings and open forms.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Security.Tests
{
    /// <summary>
    /// Puts a registry key under HKEY_CURRENT_USER back as it was when disposed.
    /// </summary>
    sealed class RegistryGuard : IDisposable
    {
        private readonly string path;
        /// <summary>
        /// Each tuple holds a key path relative to HKEY_CURRENT_USER, a value name and its data,
        /// gathered depth first; a subkey with no values leaves no entry, so an empty subkey is not
        /// recreated on Dispose.
        /// </summary>
        private readonly List<Tuple<string, string, object>> values = new List<Tuple<string, string, object>>();

        public RegistryGuard(string path)
        {
            this.path = path;
            // The snapshot is taken at construction, so it records the key as it was before the
            // test touched it.
            Read(path);
        }

        private void Read(string keyPath)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(keyPath))
            {
                // If the key is absent, nothing is recorded, and Dispose then only deletes
                // whatever the test created.
                if (key == null)
                {
                    return;
                }
                foreach (string name in key.GetValueNames())
                {
                    values.Add(Tuple.Create(keyPath, name, key.GetValue(name)));
                }
                foreach (string subKey in key.GetSubKeyNames())
                {
                    // Paths grow as path\sub\subsub and stay relative to HKEY_CURRENT_USER, which
                    // Dispose puts back in front.
                    Read(keyPath + "\\" + subKey);
                }
            }
        }

        public void Dispose()
        {
            // Deleting first removes values and subkeys added during the test; false means no
            // exception when the key is already gone, and SetValue recreates the keys it needs.
            Registry.CurrentUser.DeleteSubKeyTree(path, false);
            foreach (var value in values)
            {
                Registry.SetValue("HKEY_CURRENT_USER\\" + value.Item1, value.Item2, value.Item3);
            }
        }
    }

    static class Ui
    {
        /// <summary>
        /// When a modal dialog shows, hands it to act and then closes it.
        /// </summary>
        public static void OnDialog(Action<Form> act)
        {
            // A Windows Forms timer ticks on the UI thread, and only while messages are pumped, so
            // it fires inside the message loop of a modal dialog opened on this thread.
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                // The main form shown with Show is not modal, so only a dialog can match.
                Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal && f.Visible);
                if (dialog != null)
                {
                    // The timer is disposed before act runs, so the handler runs at most once;
                    // until a dialog appears, it keeps ticking.
                    timer.Dispose();
                    act(dialog);
                    dialog.Close();
                }
            };
            timer.Start();
        }

        /// <summary>
        /// Runs the message loop until the condition holds, for at most ten seconds.
        /// </summary>
        public static void WaitFor(Func<bool> condition)
        {
            Stopwatch watch = Stopwatch.StartNew();
            // Each pass pumps messages, then sleeps 20 ms, until the condition holds or about ten
            // seconds pass.
            while (!condition() && watch.Elapsed < TimeSpan.FromSeconds(10))
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            // Rechecking here turns a timeout into a failed assertion instead of letting the test
            // go on.
            Assert.True(condition());
        }

        public static T Find<T>(Control parent, string name) where T : Control
        {
            // searchAllChildren true also searches nested containers; Single throws when the name
            // matches no control or more than one.
            return (T)parent.Controls.Find(name, true).Single();
        }
    }
}
