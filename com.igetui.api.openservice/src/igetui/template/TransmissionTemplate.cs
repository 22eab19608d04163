/*
 * Template whose content goes to the app; its PushInfo stays null, and is left out of nothing,
 * unless setPushInfo is called.
 */
using com.igetui.api.openservice.payload;

namespace com.igetui.api.openservice.igetui.template
{
    /// <summary>
    /// Content handed to the app itself, with no notification of its own.
    /// </summary>
    public class TransmissionTemplate : ITemplate
    {
        public string AppId { get; set; }
        public string AppKey { get; set; }
        public string TransmissionContent { get; set; }
        public string TransmissionType { get; set; }
        public PushInfo PushInfo { get; private set; }

        public void setPushInfo(string actionLocKey, int badge, string message, string sound, string payload, string locKey, string locArgs, string launchImage)
        {
            // Replaces any earlier PushInfo whole with one built from these eight arguments.
            PushInfo = new PushInfo(actionLocKey, badge, message, sound, payload, locKey, locArgs, launchImage);
        }
    }
}
