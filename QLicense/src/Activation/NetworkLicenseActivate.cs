/*
 * Activates and checks a license over the network for one application. The constructor records the
 * app name and version, derives a UID from the name and stores the activation base URL.
 * ActivateLicense posts the app details, UID and client email to that URL with the client ID
 * appended, then keeps the license text from the JSON reply. ValidateLicense passes that text,
 * with LicenseObjectType and CertificatePublicKeyData set beforehand, to LicenseHandler and
 * returns true only for a status of exactly VALID. Both methods leave their outcome in the
 * ValidationMessage and LicenseStatus properties.
 */
using Newtonsoft.Json;

using RestSharp;

using System;

namespace QLicense.Activation
{
    public class NetworkLicenseActivate : IDisposable
    {
        /// <summary>
        /// The base URL is not checked here; ActivateLicense appends "/{clientID}" and sends
        /// nothing when the result is not an absolute URI.
        /// </summary>
        private readonly string strActivationURL;
        /// <summary>
        /// Only a successful activation reply sets this, and ValidateLicense reads it.
        /// </summary>
        private string licenseText;
        private string validationMessage;
        private LicenseStatus licenseStatus;
        private bool disposedValue;

        #region -- Public Properties --

        /// <summary>
        /// Callers can set this but not read it back; ValidateLicense passes it to the license
        /// parser.
        /// </summary>
        public byte[] CertificatePublicKeyData { private get; set; }
        public Type LicenseObjectType { get; set; }
        public string AppName { get; set; }
        public string AppVersion { get; set; }
        public string ValidationMessage { get { return validationMessage; } }
        public string LicenseBASE64String
        {
            get
            {
                // Unset or whitespace-only text gives an empty string rather than null.
                return string.IsNullOrWhiteSpace(licenseText) ? string.Empty : licenseText.Trim();
            }
        }

        public string UID { get; }

        #endregion

        public LicenseStatus LicenseStatus { get { return licenseStatus; } }

        #region -- Public Methods --

        /// <summary>
        /// Constructor for Network class
        /// </summary>
        /// <param name="_appName"></param>
        /// <param name="_appVersion"></param>
        /// <param name="_activationURL"></param>
        public NetworkLicenseActivate(string _appName, string _appVersion, string _activationURL)
        {
            if (string.IsNullOrWhiteSpace(_appName))
            {
                throw new ArgumentNullException("_appName", "The Application Name cannot be null or empty.");
            }
            else if (string.IsNullOrWhiteSpace(_appVersion))
            {
                throw new ArgumentNullException("_appVersion", "The Application Version cannot be null or empty.");
            }

            AppName = _appName;
            AppVersion = _appVersion;
            // The UID is computed once from the app name, so it stays fixed for the life of the
            // instance; ActivateLicense sends no request when it is null or whitespace.
            UID = LicenseHandler.GenerateUID(AppName);
            strActivationURL = _activationURL;
        }

        /// <summary>
        /// Method for activating a license
        /// </summary>
        /// <returns></returns>
        public bool ActivateLicense(Guid clientID, string clientEmail)
        {
            bool processStatus = false;

            if (clientID == Guid.Empty)
            {
                throw new ArgumentNullException("clientID", $"The ClientID cannot be blank.");
            }
            else if (string.IsNullOrWhiteSpace(clientEmail))
            {
                throw new ArgumentNullException("clientEmail", $"The Client Email address cannot be null or empty.");
            }

            if (!string.IsNullOrWhiteSpace(UID) && Uri.TryCreate($"{strActivationURL}/{clientID}", UriKind.Absolute, out Uri uriActivationURL))
            {
                RestRequest request = new RestRequest(uriActivationURL, Method.Post);

                request.AddHeader("Content-Type", "application/json");
                request.AddHeader("XApiKey", "YOUR_API_KEY");

                QLicenseRequest req = new QLicenseRequest
                {
                    AppName = AppName,
                    AppVersion = AppVersion,
                    UID = UID,
                    Email = clientEmail,
                };

                request.AddJsonBody(req.ToString());

                RestClient client = new RestClient(uriActivationURL);

                RestResponse response = client.Execute(request);

                // A successful reply with empty content still returns true and leaves licenseText
                // as it was.
                processStatus = response.IsSuccessful;

                if (processStatus)
                {
                    if (!string.IsNullOrWhiteSpace(response.Content))
                    {
                        try
                        {
                            // Malformed JSON throws, and the catch turns the result to false; a
                            // null result keeps true but does not update the license text.
                            QLicenseResponse licenseResponse = JsonConvert.DeserializeObject<QLicenseResponse>(response.Content);

                            if (licenseResponse != null)
                            {
                                licenseText = licenseResponse.License;
                            }
                        }
                        catch { processStatus = false; }
                    }
                }
                else
                {
                    // This message is set only when the HTTP call fails; the parse-failure path
                    // keeps any earlier message.
                    validationMessage = "An exception error has occurred and validation was not completed.";
                }
            }

            return processStatus;
        }

        /// <summary>
        /// Method for validating a license
        /// </summary>
        /// <returns></returns>
        public bool ValidateLicense(string appName)
        {
            // This branch is taken until an activation has stored license text.
            if (string.IsNullOrWhiteSpace(licenseText))
            {
                validationMessage = "No valid license has been found.";

                return false;
            }

            // The parser's out values overwrite licenseStatus and validationMessage, which back
            // the public properties.
            LicenseHandler.ParseLicenseFromBASE64String(LicenseObjectType, appName, licenseText.Trim(), CertificatePublicKeyData, out licenseStatus, out validationMessage);

            // LicenseStatus is a flags enum, so combined values can occur; only exactly VALID (1)
            // returns true, while VALID | EXPIRED (1 + 4 = 5) falls to false.
            switch (licenseStatus)
            {
                case LicenseStatus.VALID:
                    return true;
                case LicenseStatus.UNDEFINED:
                case LicenseStatus.INVALID:
                case LicenseStatus.EXPIRED:
                case LicenseStatus.VALID | LicenseStatus.EXPIRED:
                case LicenseStatus.INVALID | LicenseStatus.EXPIRED:
                case LicenseStatus.VALID | LicenseStatus.INVALID | LicenseStatus.EXPIRED:
                case LicenseStatus.CRACKED:
                default:
                    return false;
            }
        }

        #endregion

        #region -- Protected Methods --

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            // Change Code below if "clean-up" code is to be added to the Dispose(bool disposing) method above.
            Dispose(true);

            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
