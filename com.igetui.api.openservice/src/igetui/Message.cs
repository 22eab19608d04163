/*
 * Message envelopes that IGtPush sends as the request's message, and the target of a single push.
 * With the default serializer settings each property goes out under its exact name, so a receiver
 * reads keys such as IsOffline and clientId as written here. Data goes through the template
 * converter, which writes every public member of the template's own class.
 */
using System.Collections.Generic;

namespace com.igetui.api.openservice.igetui
{
    public class SingleMessage
    {
        public bool IsOffline { get; set; }
        /// <summary>
        /// In milliseconds.
        /// </summary>
        public long OfflineExpireTime { get; set; }
        public ITemplate Data { get; set; }
    }

    public class ListMessage
    {
        public bool IsOffline { get; set; }
        public long OfflineExpireTime { get; set; }
        public ITemplate Data { get; set; }
    }

    public class AppMessage
    {
        public bool IsOffline { get; set; }
        public long OfflineExpireTime { get; set; }
        public ITemplate Data { get; set; }
        public List<string> AppIdList { get; set; }
        public List<string> PhoneTypeList { get; set; }
        public List<string> ProvinceList { get; set; }
        public List<string> TagList { get; set; }
    }

    public class Target
    {
        public string appId { get; set; }
        public string clientId { get; set; }
    }
}
