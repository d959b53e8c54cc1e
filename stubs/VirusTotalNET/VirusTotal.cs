// Stand-in for the VirusTotal.NET client package, which no registry here serves. It asks the
// service at the VirusTotalURL setting of the program's App.config (the stand-in server in
// stubs/StubServer) for a file report.
using Newtonsoft.Json;
using RestSharp;
using System.Configuration;
using System.Threading.Tasks;
using VirusTotalNET.Results;

namespace VirusTotalNET
{
    public class VirusTotal
    {
        private readonly string apiKey;

        public VirusTotal(string apiKey)
        {
            this.apiKey = apiKey;
        }

        /// <summary>
        /// Asks for the report of a file by its MD5, SHA-1 or SHA-256 hash. A refused or failed
        /// request throws.
        /// </summary>
        public async Task<FileReport> GetFileReportAsync(string resource)
        {
            RestClient client = new RestClient(ConfigurationManager.AppSettings["VirusTotalURL"]);
            RestRequest request = new RestRequest();
            request.AddParameter("apikey", apiKey);
            request.AddParameter("resource", resource);
            RestResponse response = await client.ExecuteAsync(request).ConfigureAwait(false);
            response.ThrowIfError();
            return JsonConvert.DeserializeObject<FileReport>(response.Content);
        }
    }
}
