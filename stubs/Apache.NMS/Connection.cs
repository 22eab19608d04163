// Replacement for Apache.NMS.ActiveMQ's connection: one STOMP 1.1 session over TCP per connection.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Apache.NMS.ActiveMQ.Commands;

namespace Apache.NMS.ActiveMQ
{
    public class ConnectionFactory : IConnectionFactory
    {
        private readonly Uri uri;

        /// <param name="uri">tcp://host:port/</param>
        public ConnectionFactory(string uri)
        {
            this.uri = new Uri(uri);
        }

        public IConnection CreateConnection()
        {
            return new Connection(uri);
        }
    }

    record Frame(string Command, Dictionary<string, string> Headers, string Body);

    /// <summary>
    /// Opens the socket at the first CreateSession, so that ClientId set before it goes with
    /// CONNECT. One thread reads frames; another hands MESSAGE frames to the consumers, one at a time.
    /// </summary>
    class Connection : IConnection
    {
        private readonly Uri uri;
        private readonly object writeLock = new object();
        private readonly ConcurrentDictionary<string, TaskCompletionSource> receipts = new ConcurrentDictionary<string, TaskCompletionSource>();
        private readonly ConcurrentDictionary<string, MessageConsumer> consumers = new ConcurrentDictionary<string, MessageConsumer>();
        private readonly BlockingCollection<Frame> deliveries = new BlockingCollection<Frame>();
        private readonly ManualResetEventSlim started = new ManualResetEventSlim();
        private TcpClient client;
        private Stream stream;
        private int lastId;
        private volatile bool closed;

        public string ClientId { get; set; }

        public Connection(Uri uri)
        {
            this.uri = uri;
        }

        public void Start()
        {
            started.Set();
        }

        public void Stop()
        {
            started.Reset();
        }

        public void Close()
        {
            lock (writeLock)
            {
                if (closed) return;
                closed = true;
                try
                {
                    if (stream != null) Write("DISCONNECT", new Dictionary<string, string>(), "");
                }
                catch (IOException)
                {
                }
                client?.Close();
                started.Set();
                deliveries.CompleteAdding();
            }
        }

        public ISession CreateSession()
        {
            lock (writeLock)
            {
                if (closed) throw new InvalidOperationException("The connection is closed.");
                if (client == null)
                {
                    client = new TcpClient(uri.Host, uri.Port);
                    stream = client.GetStream();
                    var headers = new Dictionary<string, string> { { "accept-version", "1.1" }, { "host", uri.Host } };
                    if (ClientId != null) headers["client-id"] = ClientId;
                    Write("CONNECT", headers, "");
                    var input = new BufferedStream(stream);
                    Frame reply = ReadFrame(input);
                    if (reply?.Command != "CONNECTED") throw new IOException("The broker refused the connection: " + reply?.Headers.GetValueOrDefault("message"));
                    new Thread(() => Receive(input)) { IsBackground = true }.Start();
                    new Thread(Dispatch) { IsBackground = true }.Start();
                }
                return new Session(this);
            }
        }

        internal void Send(string destination, IMessage message, MsgDeliveryMode mode)
        {
            var headers = new Dictionary<string, string>();
            foreach (var property in message.Properties)
            {
                // Properties go out as STOMP headers, so in this stub a receiver gets every value
                // back as a string and null values are dropped; Apache NMS over OpenWire keeps
                // each property's type.
                if (property.Value != null) headers[property.Key] = Convert.ToString(property.Value, CultureInfo.InvariantCulture);
            }
            headers["destination"] = destination;
            headers["persistent"] = mode == MsgDeliveryMode.Persistent ? "true" : "false";
            Request("SEND", headers, (message as ITextMessage)?.Text ?? "");
        }

        internal void Subscribe(string destination, MessageConsumer consumer)
        {
            string id = Interlocked.Increment(ref lastId).ToString();
            consumers[id] = consumer;
            Request("SUBSCRIBE", new Dictionary<string, string> { { "id", id }, { "destination", destination }, { "ack", "auto" } }, "");
        }

        /// <summary>
        /// Writes a frame with a receipt and returns once the broker has taken it, or throws its error.
        /// </summary>
        private void Request(string command, Dictionary<string, string> headers, string body)
        {
            string receipt = Interlocked.Increment(ref lastId).ToString();
            headers["receipt"] = receipt;
            var taken = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
            receipts[receipt] = taken;
            lock (writeLock)
            {
                if (closed) throw new InvalidOperationException("The connection is closed.");
                Write(command, headers, body);
            }
            taken.Task.WaitAsync(TimeSpan.FromSeconds(30)).GetAwaiter().GetResult();
        }

        private void Receive(Stream input)
        {
            Exception failure = new IOException("The broker closed the connection.");
            try
            {
                for (Frame frame = ReadFrame(input); frame != null; frame = ReadFrame(input))
                {
                    if (frame.Command == "MESSAGE")
                    {
                        deliveries.Add(frame);
                    }
                    else if (frame.Command == "RECEIPT" && receipts.TryRemove(frame.Headers["receipt-id"], out var taken))
                    {
                        taken.TrySetResult();
                    }
                    else if (frame.Command == "ERROR")
                    {
                        var error = new IOException(frame.Headers.GetValueOrDefault("message") + " " + frame.Body);
                        if (frame.Headers.TryGetValue("receipt-id", out string id) && receipts.TryRemove(id, out taken)) taken.TrySetException(error);
                        else failure = error;
                    }
                }
            }
            catch (Exception e)
            {
                // Close disposes the socket under this thread; whatever the read throws then ends it.
                failure = e;
            }
            foreach (var id in receipts.Keys)
            {
                if (receipts.TryRemove(id, out var taken)) taken.TrySetException(failure);
            }
        }

        /// <summary>
        /// A listener that throws is reported on standard error, and delivery goes on.
        /// </summary>
        private void Dispatch()
        {
            foreach (Frame frame in deliveries.GetConsumingEnumerable())
            {
                started.Wait();
                if (closed) return;
                // In this stub every message arrives as a text message, and all frame headers,
                // destination, message-id and subscription included, are copied into Properties;
                // Apache NMS gives the message type that was sent and keeps broker headers out of
                // Properties.
                var message = new ActiveMQTextMessage { Text = frame.Body };
                foreach (var header in frame.Headers) message.Properties[header.Key] = header.Value;
                try
                {
                    if (consumers.TryGetValue(frame.Headers.GetValueOrDefault("subscription", ""), out var consumer)) consumer.Deliver(message);
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine("Message listener failed: " + e);
                }
            }
        }

        private void Write(string command, Dictionary<string, string> headers, string body)
        {
            var frame = new StringBuilder(command).Append('\n');
            foreach (var header in headers) frame.Append(Escape(header.Key)).Append(':').Append(Escape(header.Value)).Append('\n');
            frame.Append('\n').Append(body).Append('\0');
            stream.Write(Encoding.UTF8.GetBytes(frame.ToString()));
        }

        private static Frame ReadFrame(Stream input)
        {
            string command;
            do
            {
                command = ReadLine(input);
                if (command == null) return null;
            } while (command.Length == 0);
            var headers = new Dictionary<string, string>();
            for (string line = ReadLine(input); !string.IsNullOrEmpty(line); line = ReadLine(input))
            {
                int colon = line.IndexOf(':');
                // STOMP 1.1: of a repeated header, the first one counts.
                headers.TryAdd(Unescape(line.Substring(0, colon)), Unescape(line.Substring(colon + 1)));
            }
            var body = new MemoryStream();
            if (headers.TryGetValue("content-length", out string length))
            {
                byte[] bytes = new byte[int.Parse(length, CultureInfo.InvariantCulture)];
                input.ReadExactly(bytes);
                body.Write(bytes);
                input.ReadByte();
            }
            else
            {
                for (int b = input.ReadByte(); b > 0; b = input.ReadByte()) body.WriteByte((byte)b);
            }
            return new Frame(command, headers, Encoding.UTF8.GetString(body.ToArray()));
        }

        private static string ReadLine(Stream input)
        {
            var line = new MemoryStream();
            for (int b = input.ReadByte(); b != '\n'; b = input.ReadByte())
            {
                if (b < 0) return null;
                line.WriteByte((byte)b);
            }
            return Encoding.UTF8.GetString(line.ToArray()).TrimEnd('\r');
        }

        /// <summary>
        /// STOMP 1.1 header escapes: backslash, newline and colon.
        /// </summary>
        private static string Escape(string value)
        {
            return value.Replace("\\", "\\\\").Replace("\n", "\\n").Replace(":", "\\c");
        }

        private static string Unescape(string value)
        {
            var text = new StringBuilder();
            for (int i = 0; i < value.Length; i++)
            {
                char c = value[i];
                if (c == '\\' && i + 1 < value.Length)
                {
                    c = value[++i] switch { 'n' => '\n', 'c' => ':', var other => other };
                }
                text.Append(c);
            }
            return text.ToString();
        }
    }

    class Session : ISession
    {
        private readonly Connection connection;

        public Session(Connection connection)
        {
            this.connection = connection;
        }

        public IMessageProducer CreateProducer(IDestination destination)
        {
            return new MessageProducer(connection, ((ActiveMQDestination)destination).StompName);
        }

        public IMessageConsumer CreateConsumer(IDestination destination)
        {
            return new MessageConsumer(connection, ((ActiveMQDestination)destination).StompName);
        }
    }

    class MessageProducer : IMessageProducer
    {
        private readonly Connection connection;
        private readonly string destination;

        public MsgDeliveryMode DeliveryMode { get; set; } = MsgDeliveryMode.Persistent;

        public MessageProducer(Connection connection, string destination)
        {
            this.connection = connection;
            this.destination = destination;
        }

        public ITextMessage CreateTextMessage()
        {
            return new ActiveMQTextMessage();
        }

        public void Send(IMessage message)
        {
            connection.Send(destination, message, DeliveryMode);
        }

        /// <summary>
        /// STOMP keeps no producer at the broker, so there is nothing to release.
        /// </summary>
        public void Dispose()
        {
        }
    }

    /// <summary>
    /// Subscribes when its first listener is added, and returns once the broker has the
    /// subscription, so that no message arrives with none to take it.
    /// </summary>
    class MessageConsumer : IMessageConsumer
    {
        private readonly Connection connection;
        private readonly string destination;
        private MessageListener listener;

        public MessageConsumer(Connection connection, string destination)
        {
            this.connection = connection;
            this.destination = destination;
        }

        public event MessageListener Listener
        {
            add
            {
                bool first = listener == null;
                listener += value;
                // In this stub the broker subscription is made when the first listener is added
                // and is kept when listeners are removed; Apache NMS creates the consumer at the
                // broker in CreateConsumer, before any listener exists.
                if (first) connection.Subscribe(destination, this);
            }
            remove
            {
                listener -= value;
            }
        }

        internal void Deliver(IMessage message)
        {
            listener?.Invoke(message);
        }
    }
}
