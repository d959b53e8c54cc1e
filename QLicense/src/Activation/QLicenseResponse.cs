namespace QLicense.Activation
{
    /// <summary>
    /// Body of an activation response: the Base64 licence string.
    /// </summary>
    public class QLicenseResponse
    {
        public string License { get; set; }
    }
}
