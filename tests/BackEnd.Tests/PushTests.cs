/*
 * Integration tests for the LorletoServerApi client, run against a separate dotnet process that
 * each test starts and kills. PushService picks a free loopback port and launches PushService.dll
 * with that port, an app key, a master secret and the client ids to treat as online. It gathers
 * the process's printed lines on a background thread and waits for a "listening" line before
 * returning. Each test builds a client for that host, makes calls and parses the JSON replies. The
 * notification test also finds the printed request line carrying the returned taskId to inspect
 * what was forwarded.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.Json.Nodes;
using LorletoServerApi;
using Xunit;

namespace BackEnd.Tests
{
    /// <summary>
    /// The push service stand-in, started on a free loopback port for one test.
    /// </summary>
    sealed class PushService : IDisposable
    {
        readonly Process process;
        public readonly ConcurrentQueue<string> Lines = new ConcurrentQueue<string>();
        public readonly string Host;

        public PushService(params string[] onlineClients)
        {
            // Binding port 0 makes the OS pick a free port. Stopping the listener releases it so
            // the child process can bind the same number.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Host = $"http://127.0.0.1:{port}/";
            var start = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true };
            // Arguments go in the order dll path, port, "key", "secret", then one argument per
            // online client id. These key and secret values are the ones Api sends by default.
            foreach (var arg in new[] { Path.Combine(AppContext.BaseDirectory, "PushService.dll"), port.ToString(), "key", "secret" }.Concat(onlineClients))
                start.ArgumentList.Add(arg);
            process = Process.Start(start);
            // A null Data marks the end of the stream and is not queued.
            process.OutputDataReceived += (sender, e) => { if (e.Data != null) Lines.Enqueue(e.Data); };
            process.BeginOutputReadLine();
            // The result is ignored, so if no "listening" line appears, construction still returns
            // after the 30-second wait.
            Line(line => line.StartsWith("listening"));
        }

        /// <summary>
        /// The first printed line that matches, waiting for it, since the output is read on another thread.
        /// </summary>
        public string Line(Func<string, bool> match)
        {
            var watch = Stopwatch.StartNew();
            // Polls every 50 ms for up to 30 seconds. On timeout FirstOrDefault returns null, and
            // callers such as the taskId lookup would then fail on it.
            while (!Lines.Any(match) && watch.Elapsed.TotalSeconds < 30)
                System.Threading.Thread.Sleep(50);
            return Lines.FirstOrDefault(match);
        }

        public ILorletoServerApi Api(string masterSecret = "secret")
        {
            // Any masterSecret other than "secret" no longer matches the process argument, which
            // is how the sign_error test is driven.
            return new LorletoServerApiClass { HOST = Host, APPID = "app", APPKEY = "key", MASTERSECRET = masterSecret };
        }

        public void Dispose()
        {
            process.Kill();
            // Waiting for exit means the process is gone before the next test starts its own.
            process.WaitForExit();
        }
    }

    public class PushTests
    {
        static IMyTemplate Transmission()
        {
            IMyTransTemplate template = new MyTransmissionTemplate();
            template.TransmissionType = "2";
            template.TransmissionContent = "content";
            // This cast only succeeds if MyTransmissionTemplate also implements IMyTemplate.
            return (IMyTemplate)template;
        }

        [Fact]
        public void NotificationReachesOnlineClientWithBlankLogosEmptied()
        {
            using var service = new PushService("dev1");
            IMyNotificationTemplate template = new MyNotificationTemplate();
            template.Title = "title";
            template.Logo = " ";
            template.LogoURL = " ";
            ((IMyTemplate)template).setPushInfo("open", 3, "message", "sound", "payload", "key", "args", "image");

            var reply = JsonNode.Parse(service.Api().PushMessageToSingle((IMyTemplate)template, "dev1", false));

            Assert.Equal("online", (string)reply["status"]);
            string taskId = (string)reply["taskId"];
            Assert.False(string.IsNullOrEmpty(taskId));
            // The part before " -> " is taken, and the JSON is read from its first space onward.
            string request = service.Line(l => l.Contains(taskId)).Split(" -> ")[0];
            var data = JsonNode.Parse(request.Substring(request.IndexOf(' ')))["message"]["Data"];
            // The logos were set to a single space and are expected to arrive as empty strings.
            Assert.Equal("", (string)data["Logo"]);
            Assert.Equal("", (string)data["LogoURL"]);
            Assert.Equal("title", (string)data["Title"]);
            Assert.Equal(3, (int)data["PushInfo"]["Badge"]);
            Assert.Equal("payload", (string)data["PushInfo"]["Payload"]);
        }

        [Fact]
        public void TransmissionToOfflineClientIsKeptOnlyWhenOffline()
        {
            using var service = new PushService();
            var api = service.Api();
            Assert.Equal("offline", (string)JsonNode.Parse(api.PushMessageToSingle(Transmission(), "dev2", true))["status"]);
            // With the final argument false, a push to a client that is not online reports
            // "dropped" instead of "offline".
            Assert.Equal("dropped", (string)JsonNode.Parse(api.PushMessageToSingle(Transmission(), "dev2", false))["status"]);
        }

        [Fact]
        public void TaskStopStopsOnlyAnIssuedRunningTask()
        {
            using var service = new PushService("dev1");
            var api = service.Api();
            string taskId = (string)JsonNode.Parse(api.PushMessageToSingle(Transmission(), "dev1", false))["taskId"];
            Assert.True(api.taskStop(taskId));
            // A task that has already been stopped cannot be stopped again.
            Assert.False(api.taskStop(taskId));
            Assert.False(api.taskStop("unknown"));
        }

        [Fact]
        public void UserStatusFollowsTheFixedClientId()
        {
            // getUserStatus takes no client id, so it reports "online" only when "YOUR_CLIENT_ID"
            // is among the service's online clients.
            using (var service = new PushService("YOUR_CLIENT_ID"))
                Assert.Equal("online", (string)JsonNode.Parse(service.Api().getUserStatus())["status"]);
            using (var service = new PushService("dev1"))
                Assert.Equal("offline", (string)JsonNode.Parse(service.Api().getUserStatus())["status"]);
        }

        [Fact]
        public void WrongMasterSecretGetsTheErrorReply()
        {
            using var service = new PushService("dev1");
            var api = service.Api("wrong");
            Assert.Equal("sign_error", (string)JsonNode.Parse(api.PushMessageToSingle(Transmission(), "dev1", false))["result"]);
            Assert.False(api.taskStop("unknown"));
        }
    }
}
