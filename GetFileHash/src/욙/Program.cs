/*
 * Lets the main window open only after a licence check passes. Main runs CheckLicenseAsync
 * synchronously and starts MainForm only when it returns true. The check loads a public key from
 * an embedded resource into the shared publicKey field, then reads a stored licence string, a
 * trial timestamp and an e-mail address from the registry. It either parses the stored licence or
 * moves on to activation. ActivateLicense sends a per-machine GUID kept in the registry to an
 * activation service, saves any licence string that comes back and parses it with the same key.
 * Globals.License holds the parsed licence, and ShowLicenseInfo later prints its marked
 * properties.
 */
using GenericLicense;
using Microsoft.Win32;
using QLicense;
using QLicense.Activation;
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Forms;
using Strings;

namespace 욙
{
    class Program
    {
        /// <summary>
        /// CheckLicenseAsync fills this field, and ActivateLicense reads it, so activation must
        /// only run after that load.
        /// </summary>
        static byte[] publicKey;

        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            // Main blocks on the check, so its awaits must not wait for this thread through a
            // WinForms synchronization context that the e-mail dialog would install.
            WindowsFormsSynchronizationContext.AutoInstall = false;
            bool licensed = CheckLicenseAsync().GetAwaiter().GetResult();
            // This is turned back on so that Application.Run and MainForm get the usual WinForms
            // context.
            WindowsFormsSynchronizationContext.AutoInstall = true;
            // On false the process ends without licence output or a main window.
            if (!licensed)
            {
                return;
            }
            ShowLicenseInfo();
            Application.Run(new GetFileHash.MainForm());
        }

        public static async Task<bool> CheckLicenseAsync()
        {
            // This is cleared first so that a licence from an earlier call cannot outlive a failed
            // check.
            Globals.License = null;
            Assembly thisExe = Assembly.GetExecutingAssembly();
            using (MemoryStream m = new MemoryStream())
            {
                // The whole resource is copied into memory so the key can be passed as a byte
                // array to each parse.
                thisExe.GetManifestResourceStream(StringPool.욊왻()).CopyTo(m);
                publicKey = m.ToArray();
            }

            string licKey = RegistrySettings.ReadRegistry(Globals.AssemblyTitle, StringPool.욊옸());
            DateTime trialNotAfter;
            try
            {
                // The stored value is a Windows file time written as a decimal string. A missing
                // or unparsable value drops into the catch.
                trialNotAfter = DateTime.FromFileTime(long.Parse(RegistrySettings.ReadRegistry(Globals.AssemblyTitle, StringPool.욖())));
            }
            catch
            {
                // When there is no usable stored time, the current time is saved, so the 7-day
                // count below starts from this run.
                trialNotAfter = DateTime.Now;
                RegistrySettings.WriteRegistry(Globals.AssemblyTitle, StringPool.욖(), trialNotAfter.ToFileTime().ToString());
            }

            string emailAddress = RegistrySettings.ReadRegistry(Globals.AssemblyTitle, StringPool.욊왉());

            LicenseStatus res;
            // The stored key is ignored when it is blank or when 7 or more days have passed since
            // the stored time. For example, with the time written on day 0 and a check on day 7, 7
            // >= 7, so res becomes UNDEFINED and the switch goes to activation even though a key
            // exists.
            if ((string.IsNullOrWhiteSpace(licKey) || (DateTime.Now - trialNotAfter >= TimeSpan.FromDays(7))))
            {
                res = LicenseStatus.UNDEFINED;
                // The address is asked for here only when none is stored, so ActivateLicense
                // usually finds one and skips its own prompt.
                if (string.IsNullOrWhiteSpace(emailAddress))
                {
                    using var dialog = new QLicenseEmailForm();
                    dialog.qLicenseEmailControl.customMessage.Text = StringPool.욊왘();
                    if (dialog.ShowDialog() == DialogResult.OK)
                    {
                        // Blank text passes this test, so pressing OK with an empty box saves an
                        // empty address instead of failing.
                        if (!string.IsNullOrWhiteSpace(dialog.qLicenseEmailControl.emailAddressBox.Text) && !IsValidEmail(dialog.qLicenseEmailControl.emailAddressBox.Text))
                        {
                            MessageBox.Show(StringPool.욊왼(), StringPool.욊왫(), MessageBoxButtons.OK, MessageBoxIcon.Question);
                            return false;
                        }
                        else
                        {
                            RegistrySettings.WriteRegistry(Globals.AssemblyTitle, StringPool.욊왉(), dialog.qLicenseEmailControl.emailAddressBox.Text);
                        }
                    }
                    else
                    {
                        // Cancelling the prompt ends the check with false, so the app does not
                        // start.
                        return false;
                    }
                }
            }
            else
            {
                // Only this branch can give VALID or EXPIRED. The parse uses the embedded public
                // key loaded above.
                Globals.License = (GenericLicense.GenericLicense)LicenseHandler.ParseLicenseFromBASE64String(typeof(GenericLicense.GenericLicense), Globals.AssemblyTitle, licKey, publicKey, out res, out string r);
            }

            // The UNDEFINED status set in the trial branch falls through to default and triggers
            // activation.
            switch (res)
            {
                case LicenseStatus.VALID:
                    return true;
                case LicenseStatus.INVALID:
                    {
                        // Activation involves dialogs and a network call, so it runs through
                        // Task.Run, and its bool becomes the result of the check.
                        return await Task.Run(ActivateLicense);
                    }
                case LicenseStatus.EXPIRED:
                    {
                        // The licence object is non-null on this branch, because EXPIRED can
                        // only come from the parse above.
                        var r = MessageBox.Show(string.Format(
                              StringPool.욊왕()
                            + Environment.NewLine
                            + StringPool.욊왎()
                            , Globals.License.ExpiryDate)
                            , StringPool.욊옹()
                            , MessageBoxButtons.YesNo
                            , MessageBoxIcon.Question);

                        // Answering No shows a notice and refuses to start. Yes tries a fresh
                        // activation.
                        if (r != DialogResult.Yes)
                        {
                            MessageBox.Show(StringPool.욊욚(), StringPool.욊옹(), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            return false;
                        }
                        return await Task.Run(() => ActivateLicense());
                    }
                default:
                    return await Task.Run(ActivateLicense);
            }
        }

        /// <summary>
        /// Returns true only when the service yields a licence string that parses as VALID.
        /// Whenever a non-blank string comes back, Globals.License is replaced by that parse, even
        /// if the result is false.
        /// </summary>
        private static bool ActivateLicense()
        {
            string emailAddress = RegistrySettings.ReadRegistry(Globals.AssemblyTitle, StringPool.욊왉());
            // This test uses IsNullOrEmpty, while CheckLicenseAsync uses IsNullOrWhiteSpace, so a
            // stored address made only of spaces skips this prompt.
            if (string.IsNullOrEmpty(emailAddress))
            {
                using var dialog = new QLicenseEmailForm();
                // Cancelling here has no early return, so activation continues with an empty or
                // null address.
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    if (!string.IsNullOrWhiteSpace(dialog.qLicenseEmailControl.emailAddressBox.Text) && !IsValidEmail(dialog.qLicenseEmailControl.emailAddressBox.Text))
                    {
                        MessageBox.Show(StringPool.욊왼(), StringPool.욊왫(), MessageBoxButtons.OK, MessageBoxIcon.Question);
                        return false;
                    }
                    RegistrySettings.WriteRegistry(Globals.AssemblyTitle, StringPool.욊왉(), dialog.qLicenseEmailControl.emailAddressBox.Text);
                    emailAddress = dialog.qLicenseEmailControl.emailAddressBox.Text;
                }
            }
            using NetworkLicenseActivate networkLicenseActivate = new NetworkLicenseActivate(Globals.AssemblyTitle, Globals.AssemblyVersion, Globals.ActivationURL);
            networkLicenseActivate.AppName = Globals.AssemblyTitle;
            // The GUID is created once and reused on later runs. A stored value that does not
            // parse as a GUID is replaced with a new one.
            if (!Guid.TryParse(RegistrySettings.ReadRegistry(StringPool.욊왣()), out Guid registryGUID))
            {
                registryGUID = Guid.NewGuid();
                RegistrySettings.WriteRegistry(StringPool.욊왣(), registryGUID.ToString());
            }
            // Only a successful activation saves the returned string as the licence key, which
            // CheckLicenseAsync reads on the next start.
            if (networkLicenseActivate.ActivateLicense(registryGUID, emailAddress))
            {
                RegistrySettings.WriteRegistry(Globals.AssemblyTitle, StringPool.욊옸(), networkLicenseActivate.LicenseBASE64String);
            }

            // Whatever string came back is parsed even if activation returned false. The result is
            // VALID only when it verifies against the public key.
            if (!string.IsNullOrWhiteSpace(networkLicenseActivate.LicenseBASE64String))
            {
                Globals.License = (GenericLicense.GenericLicense)LicenseHandler.ParseLicenseFromBASE64String(typeof(GenericLicense.GenericLicense), Globals.AssemblyTitle, networkLicenseActivate.LicenseBASE64String, publicKey, out LicenseStatus res, out string resMsg);
                return res == LicenseStatus.VALID;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Returns at once when no licence has been parsed.
        /// </summary>
        public static void ShowLicenseInfo()
        {
            if (Globals.License is null)
            {
                return;
            }
            try
            {
                StringBuilder sb = new StringBuilder(1024);
                // Every public property of the licence's runtime type is examined. Only those with
                // a ShowInLicenseInfo attribute whose flag is set produce output.
                var properties = Globals.License.GetType().GetProperties();
                object val = null;
                string strVal = string.Empty;
                foreach (var property in properties)
                {
                    // This per-property catch skips a property that throws, and the rest are still
                    // written.
                    try
                    {
                        var attr = (ShowInLicenseInfoAttribute)Attribute.GetCustomAttribute(property, typeof(ShowInLicenseInfoAttribute));
                        if (attr != null && attr.ShowInLicenseInfo)
                        {
                            // Each output entry is the DisplayAs label, a separator, the formatted
                            // value, and a terminator.
                            val = property.GetValue(Globals.License, null);
                            sb.Append(attr.DisplayAs);
                            sb.Append(StringPool.왴());
                            // A null value still gives the label and terminator, with no value
                            // text between them.
                            if (val != null)
                            {
                                switch (attr.DataFormatType)
                                {
                                    // Automatic upper-cases the ToString text. Uppercase and
                                    // Regular both keep plain ToString, and DateTime values go
                                    // through DateTime.ToString.
                                    case ShowInLicenseInfoAttribute.FormatType.Automatic:
                                        strVal = val.ToString().ToUpper();
                                        break;
                                    case ShowInLicenseInfoAttribute.FormatType.Uppercase:
                                        if (property.PropertyType == typeof(DateTime))
                                        {
                                            strVal = ((DateTime)val).ToString();
                                        }
                                        else
                                        {
                                            strVal = val.ToString();
                                        }
                                        break;
                                    case ShowInLicenseInfoAttribute.FormatType.Regular:
                                        if (property.PropertyType == typeof(DateTime))
                                        {
                                            strVal = ((DateTime)val).ToString();
                                        }
                                        else
                                        {
                                            strVal = val.ToString();
                                        }
                                        break;
                                    // Shows the member's Description attribute when it has one. A
                                    // value with no single named member, such as combined flags,
                                    // or a member with no description falls back to ToString.
                                    case ShowInLicenseInfoAttribute.FormatType.LookupEnum:
                                        string name = Enum.GetName(property.PropertyType, val);
                                        if (name != null)
                                        {
                                            var fi = property.PropertyType.GetField(name);
                                            var da = (DescriptionAttribute)Attribute.GetCustomAttribute(fi, typeof(DescriptionAttribute));
                                            if (da != null)
                                            {
                                                strVal = da.Description;
                                            }
                                            else
                                            {
                                                strVal = val.ToString();
                                            }
                                        }
                                        else
                                        {
                                            strVal = val.ToString();
                                        }
                                        break;
                                }
                                sb.Append(strVal);
                            }
                            sb.Append(StringPool.욊욝());
                        }
                    }
                    catch
                    {
                        //doesn't matter
                    }
                }

                // The text goes to standard output, not to a dialog.
                Console.WriteLine(sb);
            }
            catch
            {
                //doesn't matter
            }
        }

        /// <summary>
        /// Null or empty input is rejected before the pattern is built. The Regex is constructed
        /// again on every call.
        /// </summary>
        static bool IsValidEmail(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return false;
            }
            var regex = new Regex(StringPool.욊왂());
            return regex.IsMatch(value);
        }
    }
}
