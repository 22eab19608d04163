using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;
using com.igetui.api.openservice.igetui;

namespace com.igetui.api.openservice
{
    /// <summary>
    /// Client of the push service at host: each call is one HTTP POST of a JSON body that carries
    /// the action, the app key and a sign made from the app key and the master secret.
    /// </summary>
    public class IGtPush
    {
        private static readonly HttpClient http = new HttpClient();
        private static readonly JsonSerializerOptions options = new JsonSerializerOptions { Converters = { new TemplateConverter() } };
        private string host;
        private string appKey;
        private string masterSecret;

        public IGtPush(string host, string appKey, string masterSecret)
        {
            this.host = host;
            this.appKey = appKey;
            this.masterSecret = masterSecret;
        }

        public string pushMessageToSingle(SingleMessage message, Target target)
        {
            return post("pushMessageToSingle", new Dictionary<string, object> { { "message", message }, { "target", target } });
        }

        /// <summary>
        /// True when the service says the task was stopped.
        /// </summary>
        public bool stop(string taskId)
        {
            string reply = post("stop", new Dictionary<string, object> { { "taskId", taskId } });
            return (string)JsonNode.Parse(reply)["result"] == "ok";
        }

        public string getClientIdStatus(string appId, string clientId)
        {
            return post("getClientIdStatus", new Dictionary<string, object> { { "appId", appId }, { "clientId", clientId } });
        }

        public string getContentId(ListMessage message)
        {
            return post("getContentId", new Dictionary<string, object> { { "message", message } });
        }

        public string pushMessageToList(string contentId, List<Target> targets)
        {
            return post("pushMessageToList", new Dictionary<string, object> { { "contentId", contentId }, { "targetList", targets } });
        }

        public string pushMessageToApp(AppMessage message)
        {
            return post("pushMessageToApp", new Dictionary<string, object> { { "message", message } });
        }

        /// <summary>
        /// Hex SHA-256 of the app key followed by the master secret.
        /// </summary>
        private static string sign(string appKey, string masterSecret)
        {
            return Convert.ToHexStringLower(SHA256.HashData(Encoding.UTF8.GetBytes(appKey + masterSecret)));
        }

        /// <summary>
        /// Returns the service's reply text as it came.
        /// </summary>
        private string post(string action, Dictionary<string, object> body)
        {
            body["action"] = action;
            body["appkey"] = appKey;
            body["sign"] = sign(appKey, masterSecret);
            var request = new HttpRequestMessage(HttpMethod.Post, host)
            {
                Content = new StringContent(JsonSerializer.Serialize(body, options), Encoding.UTF8, "application/json")
            };
            using (var response = http.Send(request))
            using (var reader = new StreamReader(response.Content.ReadAsStream()))
            {
                return reader.ReadToEnd();
            }
        }

        /// <summary>
        /// Writes a template with every public member of its own class, not of ITemplate.
        /// </summary>
        private class TemplateConverter : JsonConverter<ITemplate>
        {
            public override ITemplate Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
            {
                throw new NotSupportedException();
            }

            public override void Write(Utf8JsonWriter writer, ITemplate value, JsonSerializerOptions options)
            {
                JsonSerializer.Serialize(writer, (object)value, options);
            }
        }
    }
}
