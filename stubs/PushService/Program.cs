// Stand-in for the push service, which delivers to devices and can't be had here. It takes the
// JSON posts of IGtPush on 127.0.0.1 and answers from what it receives; nothing reaches a device.
// Usage: PushService PORT APPKEY MASTERSECRET [ONLINE_CLIENT_ID ...]
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;

string appKey = args[1];
string sign = Convert.ToHexStringLower(SHA256.HashData(Encoding.UTF8.GetBytes(appKey + args[2])));
var online = new HashSet<string>(args.Skip(3));
var running = new HashSet<string>();
var listener = new HttpListener();
listener.Prefixes.Add($"http://127.0.0.1:{args[0]}/");
listener.Start();
Console.WriteLine($"listening on http://127.0.0.1:{args[0]}/");
while (true)
{
    var context = listener.GetContext();
    string body = new StreamReader(context.Request.InputStream).ReadToEnd();
    var request = JsonNode.Parse(body);
    string action = (string)request["action"];
    var reply = new JsonObject();
    if ((string)request["appkey"] != appKey || (string)request["sign"] != sign)
    {
        reply["result"] = "sign_error";
    }
    else if (action == "pushMessageToSingle")
    {
        string taskId = Guid.NewGuid().ToString("N");
        running.Add(taskId);
        reply["result"] = "ok";
        reply["taskId"] = taskId;
        reply["status"] = online.Contains((string)request["target"]["clientId"]) ? "online"
            : (bool)request["message"]["IsOffline"] ? "offline" : "dropped";
    }
    else if (action == "stop")
    {
        reply["result"] = running.Remove((string)request["taskId"]) ? "ok" : "task_not_found";
    }
    else if (action == "getClientIdStatus")
    {
        reply["result"] = "ok";
        reply["status"] = online.Contains((string)request["clientId"]) ? "online" : "offline";
    }
    else
    {
        reply["result"] = "unknown_action";
    }
    string text = reply.ToJsonString();
    Console.WriteLine($"{action} {body} -> {text}");
    byte[] bytes = Encoding.UTF8.GetBytes(text);
    context.Response.ContentType = "application/json";
    context.Response.OutputStream.Write(bytes);
    context.Response.Close();
}
