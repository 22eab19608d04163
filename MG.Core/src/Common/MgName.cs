/*
 * Holds the queue names that senders and listeners share. The Edc sender sends EdcRandomChange
 * text to another queue instead of to this name.
 */
namespace MG.Core.Common
{
    /// <summary>
    /// 消息队列的名字定义
    /// </summary>
    public class MgName
    {
        public const string EdcDataChange = "EdcQueue_DataChange";
        public const string EdcRandomChange = "EdcQueue_RandomChange";
        public const string DpisDataChange = "DpisQueue_DataChange";
        public const string ProcDataChange = "ProcQueue_DataChange";
        public const string MipfDataChange = "MipfQueue_DataChange";
    }
}
