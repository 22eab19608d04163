/*
 * Listens on the EdcDataChange queue, rebuilds a ChangeMgModel from each message's properties for
 * subscribers, and sends models to that same queue tagged as coming from 医患. StartListener opens a
 * connection and session owned by the instance, apart from ActiveBase's shared sending session,
 * and the finalizer stops and closes it. Sending goes through ActiveBase, so it does nothing while
 * MQ is off, but listening connects whatever the UseMq setting is.
 */
using Apache.NMS;
using Apache.NMS.ActiveMQ;
using Apache.NMS.ActiveMQ.Commands;
using MG.Core.Base;
using MG.Core.Model;
using System;

namespace MG.Core.Dpis
{
    public class MgListenerCollection
    {
        public delegate void MgListener(ChangeMgModel model);
    }
    /// <summary>
    /// 监听
    /// </summary>
    public class MgMethod
    {
        public event MgListenerCollection.MgListener Listener;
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
        /// 开启监听
        /// </summary>
        public void StartListener()
        {
            if (connection == null)
            {
                IConnectionFactory factory = new ConnectionFactory(Common.MgConnection.GetConnectString());
                connection = factory.CreateConnection();
                try
                {
                    // Each connection gets a fresh random client id, so two instances never
                    // present the same id to the broker.
                    connection.ClientId = Guid.NewGuid().ToString();
                    connection.Start();
                    ISession session = connection.CreateSession();
                    consumer = session.CreateConsumer(new ActiveMQQueue(Common.MgName.EdcDataChange));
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
        void consumer_Listener(IMessage message)
        {
            ChangeMgModel model = new ChangeMgModel();
            model.PatientId = message.Properties["PatientId"] as string;
            model.DataId = message.Properties["DataId"] as string;
            model.MongoId = message.Properties["MongoId"] as string;
            model.ProjectId = message.Properties["ProjectId"] as string;
            // The type arrives as its number in text, for example "2" for 医患. An absent or empty
            // property leaves SystemType null.
            var sys = message.Properties["SystemType"] as string;
            if (!string.IsNullOrEmpty(sys))
            {
                model.SystemType = (Emun.SystemType)Convert.ToInt32(sys);
            }
            model.Text = ((ITextMessage)message).Text;
            Listener(model);
        }
        /// <summary>
        /// 发送MIPF MQ
        /// </summary>
        /// <param name="model"></param>
        public MgResult SendDataChangeMg(ChangeMgModel model)
        {
            MgResult result = new MgResult();
            try
            {
                ActiveBase activeBase = new ActiveBase();
                if (model != null)
                {
                    // The source is set to 医患 whatever the caller gave, before the model goes to
                    // the EdcDataChange queue.
                    model.SystemType = Emun.SystemType.医患;
                    activeBase.SendMsg(model, Common.MgName.EdcDataChange);
                    result.IsSuccess = true;
                }
                else
                {
                    result.Msg = "发送消息内容不可为空";
                }
            }
            catch (Exception ex)
            {
                // Send failures come back through Msg instead of being thrown, and IsSuccess stays
                // false.
                result.Msg = ex.Message;
            }
            return result;
        }
    }
}
