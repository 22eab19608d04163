/*
 * Hands a subscriber the raw messages from one queue chosen by name, without turning them into a
 * model. Each instance keeps its own connection, opened by StartListener and stopped and closed by
 * the finalizer.
 */
using Apache.NMS;
using Apache.NMS.ActiveMQ;
using Apache.NMS.ActiveMQ.Commands;
using MG.Core.Base;
using System;

namespace MG.Core.Mipf
{
    public class MgListenerCollection
    {
        public delegate void MgListener(IMessage model);
    }
    public class MgMethod
    {
        public event MgListenerCollection.MgListener Listener;
        /// <summary>
        /// The field is public, so setting it from outside before StartListener makes that call do
        /// nothing.
        /// </summary>
        public IConnection connection;
        IMessageConsumer consumer;
        ~MgMethod()
        {
            if (connection != null)
            {
                connection.Stop();
                connection.Close();
            }
        }
        /// <summary>
        /// Only the first call that succeeds opens a connection; later calls with another queue name
        /// do nothing.
        /// </summary>
        public void StartListener(string mgname)
        {
            if (connection == null)
            {
                IConnectionFactory factory = new ConnectionFactory(Common.MgConnection.GetConnectString());
                connection = factory.CreateConnection();
                try
                {
                    // A new random client id for each connection keeps instances from sharing one
                    // at the broker.
                    connection.ClientId = Guid.NewGuid().ToString();
                    connection.Start();
                    ISession session = connection.CreateSession();
                    consumer = session.CreateConsumer(new ActiveMQQueue(mgname));
                    consumer.Listener += new MessageListener(consumer_Listener);
                }
                catch
                {
                    // Closes the half-open connection, so that the next call sets it up again.
                    connection.Close();
                    connection = null;
                    throw;
                }
            }
        }
        /// <summary>
        /// Passes the message on unchanged, so the handler reads its properties and casts it to
        /// ITextMessage itself.
        /// </summary>
        void consumer_Listener(IMessage message)
        {
            Listener(message);
        }
    }
}
