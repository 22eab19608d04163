/*
 * Adapts the SDK's NotificationTemplate and TransmissionTemplate for COM by implementing the
 * project's template interfaces explicitly. Every member forwards directly to the base class's own
 * property or to setPushInfo. Values set through an interface therefore land in the base SDK
 * object that LorletoServerApiClass attaches as message data. With ClassInterfaceType.None, COM
 * callers see these classes only through the listed interfaces, and each interface member routes
 * to the base here.
 */
using System.Runtime.InteropServices;
using com.igetui.api;
using com.igetui.api.openservice;
using com.igetui.api.openservice.igetui;
using com.igetui.api.openservice.igetui.template;
using com.igetui.api.openservice.payload;

namespace LorletoServerApi
{
    //应用模板类
    [ClassInterface(ClassInterfaceType.None)]
    public class MyNotificationTemplate : com.igetui.api.openservice.igetui.template.NotificationTemplate, IMyNotificationTemplate, IMyTransTemplate, IMyTemplate, com.igetui.api.openservice.ITemplate
    {
        /// <summary>
        /// Explicit implementation, reachable only through an IMyNotificationTemplate reference.
        /// The base keyword reads and writes the inherited NotificationTemplate property, and the
        /// class adds no state of its own.
        /// </summary>
        bool IMyNotificationTemplate.IsClearable
        {
            get
            {
                return base.IsClearable;
            }
            set
            {
                base.IsClearable = value;
            }
        }

        bool IMyNotificationTemplate.IsRing
        {
            get
            {
                return base.IsRing;
            }
            set
            {
                base.IsRing = value;
            }
        }

        bool IMyNotificationTemplate.IsVibrate
        {
            get
            {
                return base.IsVibrate;
            }
            set
            {
                base.IsVibrate = value;
            }
        }

        /// <summary>
        /// PushMessageToSingle checks the Logo and LogoURL set here for a single space and replaces
        /// that with an empty string before sending.
        /// </summary>
        string IMyNotificationTemplate.Logo
        {
            get
            {
                return base.Logo;
            }
            set
            {
                base.Logo = value;
            }
        }

        string IMyNotificationTemplate.LogoURL
        {
            get
            {
                return base.LogoURL;
            }
            set
            {
                base.LogoURL = value;
            }
        }

        string IMyNotificationTemplate.Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                base.Text = value;
            }
        }

        string IMyNotificationTemplate.Title
        {
            get
            {
                return base.Title;
            }
            set
            {
                base.Title = value;
            }
        }

        /// <summary>
        /// Satisfies IMyTransTemplate, which both IMyNotificationTemplate and
        /// IMyTransmissionTemplate extend, so a caller holding either interface can set the
        /// transmission fields.
        /// </summary>
        string IMyTransTemplate.TransmissionContent
        {
            get
            {
                return base.TransmissionContent;
            }
            set
            {
                base.TransmissionContent = value;
            }
        }

        string IMyTransTemplate.TransmissionType
        {
            get
            {
                return base.TransmissionType;
            }
            set
            {
                base.TransmissionType = value;
            }
        }

        /// <summary>
        /// AppId and AppKey come from IMyTemplate, a separate interface from
        /// IMyNotificationTemplate. Because this class implements both, PushMessageToSingle can
        /// accept it as IMyTemplate and then recognise it as a notification template.
        /// </summary>
        string IMyTemplate.AppId
        {
            get
            {
                return base.AppId;
            }

            set
            {
                base.AppId = value;
            }
        }

        string IMyTemplate.AppKey
        {
            get
            {
                return base.AppKey;
            }

            set
            {
                base.AppKey = value;
            }
        }

        /// <summary>
        /// Passes all eight arguments to the base setPushInfo unchanged and in the same order; no
        /// checking or defaulting happens here.
        /// </summary>
        void IMyTemplate.setPushInfo(string actionLocKey, int badge, string message, string sound, string payload, string locKey, string locArgs, string launchImage)
        {
            base.setPushInfo(actionLocKey, badge, message, sound, payload, locKey, locArgs, launchImage);
        }
    }
    /// <summary>
    /// Follows the same forwarding pattern for a transmission template. It has no notification
    /// interface, so PushMessageToSingle's Logo handling skips it.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    public class MyTransmissionTemplate : com.igetui.api.openservice.igetui.template.TransmissionTemplate, IMyTransmissionTemplate, IMyTransTemplate, IMyTemplate, com.igetui.api.openservice.ITemplate
    {
        string IMyTransTemplate.TransmissionContent
        {
            get
            {
                return base.TransmissionContent;
            }
            set
            {
                base.TransmissionContent = value;
            }
        }

        string IMyTransTemplate.TransmissionType
        {
            get
            {
                return base.TransmissionType;
            }
            set
            {
                base.TransmissionType = value;
            }
        }

        /// <summary>
        /// Same forwarding as in the notification class; this is what lets PushMessageToSingle
        /// accept the class through IMyTemplate.
        /// </summary>
        string IMyTemplate.AppId
        {
            get
            {
                return base.AppId;
            }

            set
            {
                base.AppId = value;
            }
        }

        string IMyTemplate.AppKey
        {
            get
            {
                return base.AppKey;
            }

            set
            {
                base.AppKey = value;
            }
        }

        /// <summary>
        /// Forwards to the base TransmissionTemplate's setPushInfo with every argument unchanged.
        /// </summary>
        void IMyTemplate.setPushInfo(string actionLocKey, int badge, string message, string sound, string payload, string locKey, string locArgs, string launchImage)
        {
            base.setPushInfo(actionLocKey, badge, message, sound, payload, locKey, locArgs, launchImage);
        }
    }
}
