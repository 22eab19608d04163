using Apache.NMS;
using Apache.NMS.ActiveMQ;
using Apache.NMS.ActiveMQ.Commands;
using MG.Core.Common;
using MG.Core.Model;
using System;

namespace MG.Core.Base
{
    /// <summary>
    /// All instances share one static connection and session, created once per process when MQ is
    /// on.
    /// </summary>
    public class ActiveBase
    {
        static IConnectionFactory factory;
        static IConnection connection;
        static ISession session;
        /// <summary>
        /// With MQ off it connects to nothing. A failure to connect here leaves the type unusable for
        /// the life of the process.
        /// </summary>
        static ActiveBase()
        {
            if (!MgConnection.UseMq) return;
            factory = new ConnectionFactory(MgConnection.GetConnectString());
            if (connection == null)
            {
                // The connection is never started; sending does not need it.
                connection = factory.CreateConnection();
            }
            if (session == null)
            {
                session = connection.CreateSession();
            }
        }
        /// <summary>
        /// 发送MQ消息
        /// </summary>
        /// <param name="text">消息内容</param>
        /// <param name="queryname">队列名字</param>
        /// <param name="isTopic">是队列还是广播.默认是队列</param>
        public void SendMsg(string text, string queryname, bool isTopic = false)
        {
            try
            {
                if (!MgConnection.UseMq) return;
                // The one session is shared by every sender, and a session takes one thread at a time.
                lock (session)
                {
                    IMessageProducer producer;
                    if (isTopic)
                    {
                        producer = session.CreateProducer(new ActiveMQTopic(queryname));
                    }
                    else
                    {
                        producer = session.CreateProducer(new ActiveMQQueue(queryname));
                    }
                    // Closed after the message, so that no producer is left open at the broker.
                    using (producer)
                    {
                        ITextMessage textMessage = producer.CreateTextMessage();
                        //设置是否持久化
                        producer.DeliveryMode = MsgDeliveryMode.Persistent;
                        textMessage.Text = text;
                        producer.Send(textMessage);
                    }
                }
            }
            catch (Exception ex)
            {
                // Rethrowing this way resets the stack trace to this line.
                throw ex;
            }
        }
        /// <summary>
        /// 发送MQ消息
        /// </summary>
        /// <param name="body">消息内容</param>
        /// <param name="queryname">队列名字</param>
        /// <param name="isTopic">是队列还是广播.默认是队列</param>
        public void SendMsg(ChangeMgModel body, string queryname, bool isTopic = false)
        {
            try
            {
                if (!MgConnection.UseMq) return;
                // The one session is shared by every sender, and a session takes one thread at a time.
                lock (session)
                {
                    IMessageProducer producer;
                    if (isTopic)
                    {
                        producer = session.CreateProducer(new ActiveMQTopic(queryname));
                    }
                    else
                    {
                        producer = session.CreateProducer(new ActiveMQQueue(queryname));
                    }
                    // Closed after the message, so that no producer is left open at the broker.
                    using (producer)
                    {
                        ITextMessage textMessage = producer.CreateTextMessage();
                        //设置是否持久化
                        producer.DeliveryMode = MsgDeliveryMode.Persistent;
                        textMessage.Properties["PatientId"] = body.PatientId;
                        textMessage.Properties["DataId"] = body.DataId;
                        textMessage.Properties["MongoId"] = body.MongoId;
                        textMessage.Properties["ProjectId"] = body.ProjectId;
                        // A null SystemType goes out as "0", and the enum has no member with that value.
                        textMessage.Properties["SystemType"] = body.SystemType == null ? "0" : Convert.ToInt32(body.SystemType).ToString();
                        textMessage.Text = body.Text;
                        producer.Send(textMessage);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
