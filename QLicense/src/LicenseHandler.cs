/*
 * Validates Base64 licences in a fixed order. ParseLicenseFromBASE64String decodes the text to XML
 * and deserialises it into the caller's LicenseEntity subtype. It then checks the XML signature
 * with the issuer's RSA public key, then the application name, then the subtype's own rules, and
 * reports the outcome through licStatus and validationMsg. GenerateUID derives the per-machine
 * identifier a licence is bound to.
 */
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace QLicense
{
    public class LicenseHandler
    {
        /// <summary>
        /// Identifier of this machine for the given application: the same machine and name give
        /// the same value.
        /// </summary>
        /// <param name="appName"></param>
        /// <returns></returns>
        public static string GenerateUID(string appName)
        {
            using (SHA256 sha = SHA256.Create())
            {
                // Hashes machine name, a newline and the application name as UTF-8, giving 64
                // uppercase hex characters; renaming the machine changes the value.
                byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName + "\n" + appName));
                return BitConverter.ToString(hash).Replace("-", string.Empty);
            }
        }

        /// <summary>
        /// Reads a licence from its Base64 string, verifies its signature against the issuer's
        /// public key (a CSP blob) and validates it.
        /// </summary>
        /// <returns>The licence read, or null</returns>
        public static LicenseEntity ParseLicenseFromBASE64String(Type licenseObjType, string appName, string licenseString, byte[] certPubKeyData, out LicenseStatus licStatus, out string validationMsg)
        {
            // Whitespace must stay exactly as signed, because normalising it would change the
            // digest and fail verification.
            XmlDocument xmlDoc = new XmlDocument { PreserveWhitespace = true };
            LicenseEntity license;
            try
            {
                // Bad Base64, malformed XML or XML that does not fit licenseObjType all end here
                // as INVALID with no licence.
                xmlDoc.LoadXml(Encoding.UTF8.GetString(Convert.FromBase64String(licenseString)));
                using (XmlNodeReader reader = new XmlNodeReader(xmlDoc))
                {
                    // The cast also throws when licenseObjType does not derive from LicenseEntity,
                    // which the catch turns into INVALID.
                    license = (LicenseEntity)new XmlSerializer(licenseObjType).Deserialize(reader);
                }
            }
            catch (Exception)
            {
                licStatus = LicenseStatus.INVALID;
                validationMsg = "The license is invalid.";
                return null;
            }

            XmlNodeList signatures = xmlDoc.GetElementsByTagName("Signature", SignedXml.XmlDsigNamespaceUrl);
            bool signed = false;
            try
            {
                using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider())
                {
                    rsa.ImportCspBlob(certPubKeyData);
                    SignedXml signedXml = new SignedXml(xmlDoc);
                    // With no Signature element the indexer yields null and LoadXml throws, so the
                    // catch leaves signed false.
                    signedXml.LoadXml((XmlElement)signatures[0]);
                    // Exactly one signature is required; a second makes the licence count as
                    // tampered even if the first verifies.
                    signed = signatures.Count == 1 && signedXml.CheckSignature(rsa);
                }
            }
            catch (Exception) { }
            if (!signed)
            {
                licStatus = LicenseStatus.CRACKED;
                validationMsg = "The license has been tampered with.";
                return null;
            }

            // Compared only after verification, so the name tested is the signed one; the
            // comparison is ordinal and case-sensitive.
            if (license.AppName != appName)
            {
                licStatus = LicenseStatus.INVALID;
                validationMsg = "The license is not for this application.";
                return null;
            }

            try
            {
                // The licence is returned even when these rules fail, so callers must read
                // licStatus rather than test for null.
                licStatus = license.DoExtraValidation(out validationMsg);
            }
            catch (Exception ex)
            {
                licStatus = LicenseStatus.INVALID;
                validationMsg = ex.Message;
            }
            return license;
        }
    }
}
