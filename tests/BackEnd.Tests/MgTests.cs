/*
 * Exercises MG.Core's senders and listeners end to end through a live broker. Each test registers
 * a listener, sends through an MgMethod or ActiveBase, then waits for the matching arrival. xUnit
 * makes a new instance for each test and calls Dispose after it, so the connections a test opened
 * are closed before the next test runs. Fresh GUID queue and topic names, or GUID ids inside the
 * content, keep one run's messages apart from leftovers of earlier runs.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Apache.NMS;
using Apache.NMS.ActiveMQ;
using Apache.NMS.ActiveMQ.Commands;
using MG.Core.Base;
using MG.Core.Common;
using MG.Core.Emun;
using MG.Core.Model;
using Xunit;

namespace BackEnd.Tests
{
    /// <summary>
    /// Against the broker on 127.0.0.1:61616. One class, so that its tests, which share queues,
    /// do not run in parallel.
    /// </summary>
    public class MgTests : IDisposable
    {
        /// <summary>
        /// Holds the connection of every listener a test opens, so that Dispose can close them and
        /// their listeners stop with the test.
        /// </summary>
        readonly List<IConnection> connections = new List<IConnection>();

        public void Dispose()
        {
            foreach (var connection in connections) connection.Close();
        }

        BlockingCollection<IMessage> ListenTo(string queue)
        {
            var arrived = new BlockingCollection<IMessage>();
            var listener = new MG.Core.Mipf.MgMethod();
            listener.Listener += message => arrived.Add(message);
            listener.StartListener(queue);
            connections.Add(listener.connection);
            return arrived;
        }

        /// <summary>
        /// The first arrival that matches; messages left on the queue by earlier runs are passed over.
        /// </summary>
        static T Next<T>(BlockingCollection<T> arrived, Func<T, bool> match)
        {
            // Each wait lasts up to ten seconds and starts over after every item that does not
            // match, so stale messages can stretch the whole wait. When nothing matches it returns
            // default, which is null here; Text then throws NullReferenceException, and the test
            // fails.
            while (arrived.TryTake(out T item, TimeSpan.FromSeconds(10)))
            {
                if (match(item)) return item;
            }
            return default;
        }

        static string Text(IMessage message)
        {
            return ((ITextMessage)message).Text;
        }

        [Fact]
        public void ListenerStartsAgainAfterAFailedStart()
        {
            string queue = "Test_" + Guid.NewGuid().ToString("N");
            var arrived = new BlockingCollection<IMessage>();
            var listener = new MG.Core.Mipf.MgMethod();
            listener.Listener += message => arrived.Add(message);
            // The broker refuses a queue without a name.
            Assert.ThrowsAny<Exception>(() => listener.StartListener(""));
            // The same MgMethod, after its refused start, must still start and receive on a valid
            // queue.
            listener.StartListener(queue);
            connections.Add(listener.connection);
            Assert.True(new MG.Core.Edc.MgMethod().SendMg("again", queue).IsSuccess);
            Assert.Equal("again", Text(Next(arrived, message => true)));
        }

        [Fact]
        public void WithMqOffSendsSucceedWithoutABroker()
        {
            // MgOff.dll runs in a process of its own and must print exactly two lines, each "True
            // " with a trailing space. Its output is read to the end before WaitForExit, so a full
            // pipe cannot stall the child.
            using var process = Process.Start(new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "MgOff.dll")) { RedirectStandardOutput = true });
            Assert.Equal("True \nTrue \n", process.StandardOutput.ReadToEnd());
            process.WaitForExit();
        }

        [Fact]
        public void NoticesFromEdcAndDpisReachTheDpisListener()
        {
            var arrived = new BlockingCollection<ChangeMgModel>();
            var listener = new MG.Core.Dpis.MgMethod();
            listener.Listener += model => arrived.Add(model);
            listener.StartListener();
            connections.Add(listener.connection);
            // PatientId carries this GUID, so Next picks out this run's notices from any left on
            // the queue.
            string id = Guid.NewGuid().ToString();

            // These values hold a colon, a backslash, a newline and non-ASCII text, and the check
            // below requires each one to arrive unchanged.
            Assert.True(new MG.Core.Edc.MgMethod().SendDataChangeMg(new ChangeMgModel { PatientId = id, DataId = "d:1\\x", MongoId = "m\n1", ProjectId = "项目", Text = "edc text" }).IsSuccess);
            Assert.True(new MG.Core.Dpis.MgMethod().SendDataChangeMg(new ChangeMgModel { PatientId = id, Text = "dpis text" }).IsSuccess);

            var edc = Next(arrived, model => model.PatientId == id);
            Assert.Equal(SystemType.Edc, edc.SystemType);
            Assert.Equal(("d:1\\x", "m\n1", "项目", "edc text"), (edc.DataId, edc.MongoId, edc.ProjectId, edc.Text));
            // The test relies on the Edc notice, which is sent first, arriving first.
            var dpis = Next(arrived, model => model.PatientId == id);
            Assert.Equal(SystemType.医患, dpis.SystemType);
            Assert.Equal("dpis text", dpis.Text);
            // A field left unset on send must arrive as null.
            Assert.Null(dpis.DataId);
        }

        [Fact]
        public void TextReachesTheMipfListenerOnItsQueue()
        {
            string queue = "Test_" + Guid.NewGuid().ToString("N");
            var arrived = ListenTo(queue);
            Assert.True(new MG.Core.Edc.MgMethod().SendMg("hello", queue).IsSuccess);
            Assert.Equal("hello", Text(Next(arrived, message => true)));
        }

        [Fact]
        public void EdcRandomChangeIsSentOnlyWithTheProjectId()
        {
            // This queue name is fixed and shared across runs, so the check below filters on this
            // run's id.
            var arrived = ListenTo("MipfQueue_EdcRandomChange");
            string id = Guid.NewGuid().ToString();
            var edc = new MG.Core.Edc.MgMethod();

            var skipped = edc.SendMg("without " + id, MgName.EdcRandomChange);
            Assert.True(skipped.IsSuccess);
            Assert.Equal("该项目无需推送EdcRandomChange消息", skipped.Msg);
            // The text starts with the GUID that the test name calls the project id, and the
            // arrival check expects that prefix at its start.
            Assert.True(edc.SendMg("df6c106b-ca3d-4e7f-9840-69dba8628c2a " + id, MgName.EdcRandomChange).IsSuccess);

            Assert.StartsWith("df6c106b", Text(Next(arrived, message => Text(message).Contains(id))));
        }

        [Fact]
        public void SendMsgWithIsTopicPublishesToTheTopic()
        {
            string topic = "Test_" + Guid.NewGuid().ToString("N");
            var arrived = new BlockingCollection<IMessage>();
            var connection = new ConnectionFactory("tcp://127.0.0.1:61616/").CreateConnection();
            connections.Add(connection);
            // The connection is started before the listener is added, and the listener before
            // sending, because a topic delivers only to subscribers present when a message is
            // published.
            connection.Start();
            connection.CreateSession().CreateConsumer(new ActiveMQTopic(topic)).Listener += message => arrived.Add(message);
            new ActiveBase().SendMsg("to all", topic, true);
            Assert.Equal("to all", Text(Next(arrived, message => true)));
        }

        [Fact]
        public void EmptyContentIsRefused()
        {
            var edc = new MG.Core.Edc.MgMethod();
            // The inputs are null models for both senders, a single space to a queue and an empty
            // text to EdcRandomChange. Each must fail with the same message, so a blank string
            // counts as empty.
            foreach (var result in new[] { edc.SendDataChangeMg(null), new MG.Core.Dpis.MgMethod().SendDataChangeMg(null), edc.SendMg(" ", "Test_Blank"), edc.SendMg("", MgName.EdcRandomChange) })
            {
                Assert.False(result.IsSuccess);
                Assert.Equal("发送消息内容不可为空", result.Msg);
            }
        }
    }
}
