namespace GenericLicense
{
  using System;
  using System.ComponentModel;

  using System.Xml.Serialization;

  using QLicense;

  using Newtonsoft.Json;

  /// <summary>
  /// The generic QLicense implementation.
  /// </summary>
  public class GenericLicense : LicenseEntity
  {
    /// <summary>
    /// Original license customer Id
    /// </summary>
    [DisplayName("Client ID")]
    [Category("Client Details"), XmlElement("ClientID")]
    [ShowInLicenseInfo(true, "Client ID", ShowInLicenseInfoAttribute.FormatType.String)]
    public Guid ClientID { get; set; }

    /// <summary>
    /// Original license expiry date
    /// </summary>
    [DisplayName("Expiry Date")]
    [Category("License Options"), XmlElement("ExpiryDate")]
    [ShowInLicenseInfo(true, "Expiry Date", ShowInLicenseInfoAttribute.FormatType.String)]
    public DateTime ExpiryDate { get; set; }

    /// <summary>
    /// Default constructor
    /// </summary>
    public GenericLicense() : base() { }

    /// <summary>
    /// Parameterised constructor
    /// </summary>
    /// <param name="appName">The application specific name</param>
    /// <param name="clientID">The client specific guid</param>
    public GenericLicense(string appName, Guid clientID) : base()
    {
      this.AppName = appName;
      this.ClientID = clientID;
    }

    /// <summary>
    /// Parameterised constructor
    /// </summary>
    /// <param name="guid">The application specific guid</param>
    public GenericLicense(Guid guid) : base()
    {
      this.ClientID = guid;
    }

    /// <summary>
    /// Extended validation using the customer entity.
    /// </summary>
    /// <param name="validationMsg"></param>
    /// <returns>Current validate status for generic license</returns>
    public override LicenseStatus DoExtraValidation(out string validationMsg)
    {
      // Validate license
      if (string.IsNullOrWhiteSpace(this.AppName))
      {
        // Throws instead of returning a status, so callers of DoExtraValidation must be ready to
        // catch on a blank, whitespace-only or null AppName.
        throw new ArgumentNullException("AppName", "The AppName cannot be blank!");
      }

      // Guid.Empty is the default for ClientID, so a licence built with the default constructor
      // and never given a client fails here.
      if (this.ClientID == Guid.Empty)
      {
        throw new ArgumentNullException("ClientID", "The license GUID must be defined!");
      }

      LicenseStatus status;

      switch (Type)
      {
        case LicenseType.Single:

          // Validate the license against the UID
          if (this.UID == LicenseHandler.GenerateUID(this.AppName))
          {
            validationMsg = "The license key is valid";
            status = LicenseStatus.VALID;

            // Check for expiry
            if (this.ExpiryDate.CompareTo(DateTime.Now) < 0)
            {
              validationMsg = "The license key has expired";
              status = LicenseStatus.EXPIRED;
             }
          }
          else
          {
            validationMsg = "The license is NOT for this copy!";
            status = LicenseStatus.INVALID;
          }

          break;

        case LicenseType.Volume:
          // Volume license i.e. machine independent.
          validationMsg = "The volume license key is valid";
          status = LicenseStatus.VALID;

          // Check for expiry
          if (this.ExpiryDate.CompareTo(DateTime.Now) < 0)
          {
            validationMsg = "The license key has expired";
            status = LicenseStatus.EXPIRED;
          }

          break;

        // Any licence type other than Single or Volume is reported as an internal error rather
        // than as invalid for this PC.
        default:
          validationMsg = "The license is invalid";
          status = LicenseStatus.UNDEFINED;
          break;
      }

      return status;
    }

    /// <summary>
    /// Use JSON format as preferred option.
    /// </summary>
    /// <returns></returns>
    public string ToText()
    {
      // Serializes every public property, including those inherited from LicenseEntity, in
      // indented form.
      return JsonConvert.SerializeObject(this, Formatting.Indented);
    }

    /// <summary>
    /// Use to identify the license as echoed in the console
    /// </summary>
    /// <returns></returns>
    public override string ToString()
    {
      return "Generic License";
    }
  }
}
