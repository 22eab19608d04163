/*
 * Settings of a link notification, all plain properties that IGtPush serializes under their own
 * names; nothing here checks or fills a value, so unset strings go out as null and flags as false.
 */
namespace com.igetui.api.openservice.igetui.template
{
    /// <summary>
    /// A notification that opens Url when it is tapped.
    /// </summary>
    public class LinkTemplate : ITemplate
    {
        public string AppId { get; set; }
        public string AppKey { get; set; }
        public string Title { get; set; }
        public string Text { get; set; }
        public string Logo { get; set; }
        public string LogoURL { get; set; }
        public string Url { get; set; }
        public bool IsRing { get; set; }
        public bool IsVibrate { get; set; }
        public bool IsClearable { get; set; }
    }
}
