// Stand-in for the report types of the VirusTotal.NET client package, which no registry here
// serves.
using Newtonsoft.Json;
using System.Collections.Generic;

namespace VirusTotalNET.Results
{
    public enum FileReportResponseCode
    {
        NotPresent = 0,
        Present = 1
    }

    public class FileReport
    {
        /// <summary>
        /// Whether the service knows the file.
        /// </summary>
        [JsonProperty("response_code")]
        public FileReportResponseCode ResponseCode { get; set; }

        /// <summary>
        /// The result of each scanner, by scanner name.
        /// </summary>
        [JsonProperty("scans")]
        public Dictionary<string, ScanEngine> Scans { get; set; }
    }

    public class ScanEngine
    {
        [JsonProperty("detected")]
        public bool Detected { get; set; }

        [JsonProperty("result")]
        public string Result { get; set; }
    }
}
