// Stand-in server for the two services the program talks to, which can't be reached here:
// - the VirusTotal file report (GET /vtapi/v2/file/report?apikey=…&resource=…), answered from
//   the reports in reports.json;
// - the licence server (POST /api/license/activate/<client id>), which refuses every activation.
// It listens at the address the settings in GetFileHash/App.config name.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

namespace StubServer
{
    class Program
    {
        static void Main()
        {
            JArray reports = JArray.Parse(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "reports.json")));
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://localhost:8765/");
            listener.Start();
            Console.WriteLine("Listening at " + listener.Prefixes.First());
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                string path = context.Request.Url.AbsolutePath.TrimEnd('/');
                string apiKey = context.Request.QueryString["apikey"];
                string resource = context.Request.QueryString["resource"];
                int status = 404;
                string body = string.Empty;
                if (path.StartsWith("/api/license/activate"))
                {
                    status = 403;
                }
                else if (path == "/vtapi/v2/file/report" && string.IsNullOrWhiteSpace(apiKey))
                {
                    status = 403;
                }
                else if (path == "/vtapi/v2/file/report")
                {
                    JObject report = reports.Children<JObject>().FirstOrDefault(r =>
                        new[] { "md5", "sha1", "sha256" }.Any(h => string.Equals((string)r[h], resource, StringComparison.OrdinalIgnoreCase)));
                    JObject answer = report == null ? new JObject() : (JObject)report.DeepClone();
                    answer["response_code"] = report == null ? 0 : 1;
                    answer["resource"] = resource;
                    status = 200;
                    body = answer.ToString(Formatting.None);
                }
                Console.WriteLine("{0} {1} -> {2}", context.Request.HttpMethod, path, status);
                try
                {
                    context.Response.StatusCode = status;
                    context.Response.ContentType = "application/json";
                    byte[] data = Encoding.UTF8.GetBytes(body);
                    context.Response.OutputStream.Write(data, 0, data.Length);
                    context.Response.Close();
                }
                catch (ObjectDisposedException)
                {
                    // The listener has already answered a malformed request itself.
                }
            }
        }
    }
}
