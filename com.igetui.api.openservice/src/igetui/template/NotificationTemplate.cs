/*
 * Settings of a notification that also carries transmission content, kept as plain properties that
 * IGtPush serializes by name, with no checks.
 */
using com.igetui.api.openservice.payload;

namespace com.igetui.api.openservice.igetui.template
{
    /// <summary>
    /// A notification shown on the device that carries a transmission content for the app.
    /// </summary>
    public class NotificationTemplate : ITemplate
    {
        public string AppId { get; set; }
        public string AppKey { get; set; }
        public bool IsClearable { get; set; }
        public bool IsRing { get; set; }
        public bool IsVibrate { get; set; }
        public string Logo { get; set; }
        public string LogoURL { get; set; }
        public string Text { get; set; }
        public string Title { get; set; }
        public string TransmissionContent { get; set; }
        public string TransmissionType { get; set; }
        /// <summary>
        /// Can be set only through setPushInfo, so it stays null until that is called; once set, it
        /// is written as a nested object with the template.
        /// </summary>
        public PushInfo PushInfo { get; private set; }

        public void setPushInfo(string actionLocKey, int badge, string message, string sound, string payload, string locKey, string locArgs, string launchImage)
        {
            // Each call builds a new PushInfo from the eight arguments and replaces any earlier
            // one whole.
            PushInfo = new PushInfo(actionLocKey, badge, message, sound, payload, locKey, locArgs, launchImage);
        }
    }
}
