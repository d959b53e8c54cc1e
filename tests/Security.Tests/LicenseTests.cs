/*
 * Tests the licensing path: the start-up licence check when activation is refused, the network
 * activation object, the type, machine and expiry rules of the generic licence, the signature
 * check of base64 XML licences, the licence printout and the registry settings helpers. Tests that
 * write settings wrap the settings key in a RegistryGuard. Sign builds licences the way the parser
 * reads them, signed with a key made by the test.
 */
using Microsoft.Win32;
using QLicense;
using QLicense.Activation;
using Strings;
using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Serialization;
using Xunit;
using 욙;
using License = GenericLicense.GenericLicense;

namespace Security.Tests
{
    public class LicenseTests
    {
        private const string SettingsKey = @"Software\Example Software";

        [Fact]
        public async Task LicenceCheckFailsWhenActivationIsRefused()
        {
            using (new RegistryGuard(SettingsKey))
            {
                // The key is emptied first so that nothing saved earlier affects the check; then
                // one value is written under the application title, named by a pooled string.
                Registry.CurrentUser.DeleteSubKeyTree(SettingsKey, false);
                RegistrySettings.WriteRegistry(Globals.AssemblyTitle, StringPool.욊왉(), "user@example.com");

                // The activation server refuses, so the check fails, the value read under the
                // second pooled name stays empty and no licence is kept in Globals.License.
                Assert.False(await Program.CheckLicenseAsync());
                Assert.True(string.IsNullOrEmpty(RegistrySettings.ReadRegistry(Globals.AssemblyTitle, StringPool.욊옸())));
                Assert.Null(Globals.License);
            }
        }

        [Fact]
        public void ActivationIsRefusedByTheLicenceServer()
        {
            using (var activation = new NetworkLicenseActivate(Globals.AssemblyTitle, Globals.AssemblyVersion, Globals.ActivationURL))
            {
                // A random client ID is refused with a message and an empty licence string, while
                // a blank email or an empty GUID throws rather than returning false.
                Assert.False(activation.ActivateLicense(Guid.NewGuid(), "user@example.com"));
                Assert.False(string.IsNullOrEmpty(activation.ValidationMessage));
                Assert.Equal(string.Empty, activation.LicenseBASE64String);
                Assert.Throws<ArgumentNullException>(() => activation.ActivateLicense(Guid.NewGuid(), " "));
                Assert.Throws<ArgumentNullException>(() => activation.ActivateLicense(Guid.Empty, "user@example.com"));

                // With no licence stored, validation fails with this fixed message.
                Assert.False(activation.ValidateLicense(Globals.AssemblyTitle));
                Assert.Equal("No valid license has been found.", activation.ValidationMessage);
            }
        }

        [Fact]
        public void GenericLicenseChecksMachineTypeAndExpiry()
        {
            // The machine ID depends on the application name: a Single licence bound to the ID
            // made for "Other" is INVALID for "App".
            string uid = LicenseHandler.GenerateUID("App");
            DateTime future = DateTime.Now.AddDays(30), past = DateTime.Now.AddDays(-1);
            // Each licence made by this factory gets a fresh client ID.
            License Make(LicenseType type, string machine, DateTime expiry) => new License("App", Guid.NewGuid()) { Type = type, UID = machine, ExpiryDate = expiry };

            // Single needs a matching machine ID and a future expiry; Volume ignores the ID (null
            // here) and checks only the expiry; Demo gives UNDEFINED even when ID and expiry fit;
            // a blank name or an empty GUID throws.
            Assert.Equal(LicenseStatus.VALID, Make(LicenseType.Single, uid, future).DoExtraValidation(out _));
            Assert.Equal(LicenseStatus.INVALID, Make(LicenseType.Single, LicenseHandler.GenerateUID("Other"), future).DoExtraValidation(out _));
            Assert.Equal(LicenseStatus.EXPIRED, Make(LicenseType.Single, uid, past).DoExtraValidation(out _));
            Assert.Equal(LicenseStatus.VALID, Make(LicenseType.Volume, null, future).DoExtraValidation(out _));
            Assert.Equal(LicenseStatus.EXPIRED, Make(LicenseType.Volume, null, past).DoExtraValidation(out _));
            Assert.Equal(LicenseStatus.UNDEFINED, Make(LicenseType.Demo, uid, future).DoExtraValidation(out _));
            Assert.Throws<ArgumentNullException>(() => new License(" ", Guid.NewGuid()).DoExtraValidation(out _));
            Assert.Throws<ArgumentNullException>(() => new License("App", Guid.Empty).DoExtraValidation(out _));
        }

        [Fact]
        public void LicenceStringIsVerifiedAgainstThePublicKey()
        {
            // Only the public half, exported with false, reaches the parser, and the private half
            // signs.
            using (var issuer = new RSACryptoServiceProvider(1024))
            {
                byte[] publicKey = issuer.ExportCspBlob(false);
                License license = new License("App", Guid.NewGuid()) { Type = LicenseType.Volume, ExpiryDate = DateTime.Now.AddDays(30) };
                string signed = Sign(license, issuer);
                // Returns the status name, so results compare as strings such as "CRACKED".
                string Parse(string text, string appName)
                {
                    LicenseHandler.ParseLicenseFromBASE64String(typeof(License), appName, text, publicKey, out LicenseStatus status, out _);
                    return status.ToString();
                }

                var read = (License)LicenseHandler.ParseLicenseFromBASE64String(typeof(License), "App", signed, publicKey, out LicenseStatus valid, out _);
                Assert.Equal(LicenseStatus.VALID, valid);
                Assert.Equal(license.ClientID, read.ClientID);

                // The XML is edited and re-encoded without signing it again, so the digest no
                // longer matches and the parser reports CRACKED; text that is not a licence, or a
                // correctly signed licence read for another application name, is INVALID.
                string xml = Encoding.UTF8.GetString(Convert.FromBase64String(signed));
                string tampered = Convert.ToBase64String(Encoding.UTF8.GetBytes(xml.Replace("<Type>Volume</Type>", "<Type>Single</Type>")));
                Assert.Equal("CRACKED", Parse(tampered, "App"));
                Assert.Equal("INVALID", Parse("not a licence", "App"));
                Assert.Equal("INVALID", Parse(signed, "Other"));

                // The signature here is valid, but the content check rejects the empty GUID with a
                // message beginning with the text shown.
                LicenseHandler.ParseLicenseFromBASE64String(typeof(License), "App", Sign(new License("App", Guid.Empty), issuer), publicKey, out LicenseStatus status, out string message);
                Assert.Equal(LicenseStatus.INVALID, status);
                Assert.StartsWith("The license GUID must be defined!", message);
            }
        }

        /// <summary>
        /// Serialises the licence, signs the whole document (an empty Uri refers to the document),
        /// adds the Signature element under the root and returns the UTF-8 XML as base64.
        /// </summary>
        private static string Sign(License license, RSA key)
        {
            XmlDocument doc = new XmlDocument();
            using (StringWriter writer = new StringWriter())
            {
                new XmlSerializer(typeof(License)).Serialize(writer, license);
                doc.LoadXml(writer.ToString());
            }
            SignedXml signedXml = new SignedXml(doc) { SigningKey = key };
            Reference reference = new Reference { Uri = string.Empty };
            // The enveloped transform leaves the Signature element out of the digest, so appending
            // it after signing does not break verification.
            reference.AddTransform(new XmlDsigEnvelopedSignatureTransform());
            signedXml.AddReference(reference);
            signedXml.ComputeSignature();
            // GetXml returns an element owned by another document, so it has to be imported before
            // AppendChild accepts it.
            doc.DocumentElement.AppendChild(doc.ImportNode(signedXml.GetXml(), true));
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(doc.OuterXml));
        }

        [Fact]
        public void LicenceInfoListsTheMarkedProperties()
        {
            Guid clientID = Guid.NewGuid();
            DateTime expiry = new DateTime(2030, 1, 2);
            TextWriter console = Console.Out;
            StringWriter output = new StringWriter();
            // ShowLicenseInfo prints Globals.License to Console.Out, so output is captured; the
            // finally block restores the console and clears the licence so that later tests don't
            // see it.
            Globals.License = new License("App", clientID) { Type = LicenseType.Single, ExpiryDate = expiry };
            try
            {
                Console.SetOut(output);
                Program.ShowLicenseInfo();
            }
            finally
            {
                Console.SetOut(console);
                Globals.License = null;
            }

            // Each expected line is a label, a pooled separator, the value and a pooled ending;
            // the expiry uses DateTime's default text on both sides.
            Assert.Contains("Client ID" + StringPool.왴() + clientID + StringPool.욊욝(), output.ToString());
            Assert.Contains("Expiry Date" + StringPool.왴() + expiry + StringPool.욊욝(), output.ToString());
            Assert.Contains("Type" + StringPool.왴() + "Single" + StringPool.욊욝(), output.ToString());
        }

        [Fact]
        public void RegistrySettingsReadBackWhatIsWritten()
        {
            using (new RegistryGuard(SettingsKey))
            {
                RegistrySettings.WriteRegistry("TestValue", "one");
                RegistrySettings.WriteRegistry("TestPath", "TestValue", "two");
                // Writing an empty string afterwards does not replace "two", as the read-back
                // below shows.
                RegistrySettings.WriteRegistry("TestPath", "TestValue", string.Empty);

                Assert.Equal("one", RegistrySettings.ReadRegistry("TestValue"));
                Assert.Equal("two", RegistrySettings.ReadRegistry("TestPath", "TestValue"));
            }
        }
    }
}
