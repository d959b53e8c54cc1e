/*
 * ToString turns the four properties into the JSON request body under their own names, writing
 * null for unset ones.
 */
using Newtonsoft.Json;

namespace QLicense.Activation
{
    /// <summary>
    /// Body of an activation request.
    /// </summary>
    public class QLicenseRequest
    {
        public string AppName { get; set; }
        public string AppVersion { get; set; }
        public string UID { get; set; }
        public string Email { get; set; }

        public override string ToString()
        {
            return JsonConvert.SerializeObject(this);
        }
    }
}
