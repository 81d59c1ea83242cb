/*
 * Static HTTP helpers typed by a response type T and a request body type J, using Newtonsoft.Json
 * in both directions. Get downloads a string and deserializes it into T. The two Post overloads
 * serialize J and hand back the raw HttpResponseMessage, so callers check the status and read the
 * body.
 */
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace BraneVel.Services
{
    public static class ApiService<T,J>
    {

        public static async Task<T> Get(string url)
        {

            try
            {
                HttpClientHandler httpClientHandler = new HttpClientHandler();
                using var client = new HttpClient(httpClientHandler);
                var content = await client.GetStringAsync(url);
                // NullValueHandling.Ignore leaves members at their defaults where the JSON holds
                // null; a failed request or parse is rethrown unchanged.
                return JsonConvert.DeserializeObject<T>(content, new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore });
            }
            catch (Exception)
            {
                throw;
            }


        }

        public static async Task<HttpResponseMessage> Post(string url,J obj)
        {
            // Sends the JSON text as a multipart form field named "values", with a new client
            // created and disposed on each call.
            HttpClientHandler httpClientHandler = new HttpClientHandler();
            using MultipartFormDataContent content = new MultipartFormDataContent();
            var contenido = JsonConvert.SerializeObject(obj);
            content.Add(new StringContent(contenido, Encoding.UTF8), "values");
            // The answer is read into memory before the client and its handler are disposed.
            using var client = new HttpClient(httpClientHandler);
            return await client.PostAsync(url, content);
           
        }
        public static async Task<HttpResponseMessage> Post(string url, J obj, HttpClient httpClient)
        {
            
            // Sends the JSON as the request body with content type application/json on a client
            // the caller owns, which is not disposed here.
            HttpContent httpContent = new StringContent(JsonConvert.SerializeObject(obj), Encoding.UTF8);
            httpContent.Headers.ContentType = new MediaTypeHeaderValue("application/json");
            return await httpClient.PostAsync(url, httpContent);
           
        }
    }
}
