namespace MG.Core.Model
{
    /// <summary>
    /// Record-change notice. Its fields travel as message properties and Text as the body;
    /// SystemType is stamped by the sender, not taken from the caller.
    /// </summary>
    public class ChangeMgModel
    {
        /// <summary>
        /// 受试者Id
        /// </summary>
        public string PatientId { get; set; }
        /// <summary>
        /// 数据Id
        /// </summary>
        public string DataId { get; set; }
        /// <summary>
        ///mongo存储Id
        /// </summary>
        public string MongoId { get; set; }
        /// <summary>
        /// 项目ID
        /// </summary>
        public string ProjectId { get; set; }
        /// <summary>
        /// 消息源头
        /// </summary>
        public Emun.SystemType? SystemType { get; set; }
        /// <summary>
        /// 消息内容
        /// </summary>
        public string Text { get; set; }
    }
}
