// Replacement for the Apache NMS client API (Apache.NMS, Apache.NMS.ActiveMQ), which NuGet does not
// serve here: the members that MG.Core calls, speaking STOMP 1.1 over TCP to an ActiveMQ broker.
using System;
using System.Collections.Generic;

namespace Apache.NMS
{
    public delegate void MessageListener(IMessage message);

    public enum MsgDeliveryMode
    {
        Persistent,
        NonPersistent
    }

    public interface IConnectionFactory
    {
        IConnection CreateConnection();
    }

    /// <summary>
    /// Messages reach the listeners only while the connection is started; sending needs no start.
    /// </summary>
    public interface IConnection
    {
        string ClientId { get; set; }
        void Start();
        void Stop();
        void Close();
        ISession CreateSession();
    }

    public interface ISession
    {
        IMessageProducer CreateProducer(IDestination destination);
        IMessageConsumer CreateConsumer(IDestination destination);
    }

    public interface IDestination
    {
    }

    public interface IMessageProducer : IDisposable
    {
        MsgDeliveryMode DeliveryMode { get; set; }
        ITextMessage CreateTextMessage();
        void Send(IMessage message);
    }

    public interface IMessageConsumer
    {
        event MessageListener Listener;
    }

    public interface IMessage
    {
        PrimitiveMap Properties { get; }
    }

    public interface ITextMessage : IMessage
    {
        string Text { get; set; }
    }

    /// <summary>
    /// A message's properties: a key that is missing reads as null.
    /// </summary>
    public class PrimitiveMap : Dictionary<string, object>
    {
        public new object this[string key]
        {
            get
            {
                return TryGetValue(key, out object value) ? value : null;
            }
            set
            {
                base[key] = value;
            }
        }
    }
}

namespace Apache.NMS.ActiveMQ.Commands
{
    public abstract class ActiveMQDestination : IDestination
    {
        internal readonly string StompName;

        protected ActiveMQDestination(string stompName)
        {
            StompName = stompName;
        }
    }

    public class ActiveMQQueue : ActiveMQDestination
    {
        public ActiveMQQueue(string name) : base("/queue/" + name)
        {
        }
    }

    public class ActiveMQTopic : ActiveMQDestination
    {
        public ActiveMQTopic(string name) : base("/topic/" + name)
        {
        }
    }

    public class ActiveMQTextMessage : ITextMessage
    {
        public PrimitiveMap Properties { get; } = new PrimitiveMap();
        public string Text { get; set; }
    }
}
