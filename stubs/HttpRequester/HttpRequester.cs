// Stand-in for the HttpRequester library: GET requests over HttpClient, the answer as text or as
// JSON read into the caller's type.
using System.Net.Http;
using System.Text.Json;

namespace HttpRequester
{
    public static class HttpString
    {
        private static readonly HttpClient Client = new HttpClient();

        public static string Get(string url)
        {
            return Client.GetStringAsync(url).GetAwaiter().GetResult();
        }
    }

    public static class HttpJson
    {
        private static readonly JsonSerializerOptions Options = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };

        public static T Get<T>(string url)
        {
            return JsonSerializer.Deserialize<T>(HttpString.Get(url), Options);
        }
    }
}
