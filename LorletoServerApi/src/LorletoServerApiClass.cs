/*
 * Wraps the igetui push SDK behind ILorletoServerApi for COM clients. The four credential
 * properties are plain stored fields. Each sending or querying method builds a fresh IGtPush from
 * HOST, APPKEY and MASTERSECRET at call time, so those properties must be set first. APPID is used
 * separately, to address the target or fill a template. PushMessageToSingle, taskStop and
 * getUserStatus return the SDK's result directly. The list and app pushes build their message from
 * the template builders further down.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using com.igetui.api.openservice;
using com.igetui.api.openservice.igetui;
using com.igetui.api.openservice.igetui.template;
namespace LorletoServerApi
{
    /// <summary>
    /// With ClassInterfaceType.None, COM clients reach this class only through ILorletoServerApi, not
    /// through a generated class interface.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    public class LorletoServerApiClass : ILorletoServerApi
    {
        //APPID:            申请应用时分配的AppID  
        //APPKEY:           申请应用时分配的AppKey  
        //MASTERSECRET:     申请应用时分配的MasterSecret  
        private string _APPID;
        private string _APPKEY;
        private string _MASTERSECRET;
        private string _HOST;
        public String APPID
        {
            get
            {
                return _APPID;
            }
            set
            {
                _APPID = value;
            }
        }
        public String APPKEY
        {
            get
            {
                return _APPKEY;
            }
            set
            {
                _APPKEY = value;
            }
        }
        public String MASTERSECRET
        {
            get
            {
                return _MASTERSECRET;
            }
            set
            {
                _MASTERSECRET = value;
            }
        }
        public String HOST
        {
            get
            {
                return _HOST;
            }
            set
            {
                _HOST = value;
            }
        }
        /// <summary>
        /// Static, so every instance shares one client ID; getUserStatus and PushMessageToList read
        /// it, while PushMessageToSingle uses its own ClientID argument instead.
        /// </summary>
        static string CLIENTID = "YOUR_CLIENT_ID";


        /// <summary>
        /// Builds a push client from the current host and credentials and returns whatever bool the
        /// SDK's stop reports for the given task ID; APPID plays no part here.
        /// </summary>
        public bool taskStop(String task)
        {
            //配置推送目标
            IGtPush push = new IGtPush(HOST, APPKEY, MASTERSECRET);
            return push.stop(task); //通过任务ID停止任务
        }
        //为个用户发送信息
        public String PushMessageToSingle(IMyTemplate template, String ClientID, bool IsOffline)
        {
            // A new client is built on each call, so a change to HOST, APPKEY or MASTERSECRET
            // between calls takes effect on the next push.
            IGtPush push = new IGtPush(HOST, APPKEY, MASTERSECRET);
            //打开应用模板
            if (template is IMyNotificationTemplate)
            {
                // A Logo or LogoURL of exactly one space is replaced by an empty string on the
                // caller's own template object. Any other value, two spaces for example, is sent
                // unchanged, and only notification templates are checked.
                if ((template as IMyNotificationTemplate).Logo == " ") (template as IMyNotificationTemplate).Logo = "";
                if ((template as IMyNotificationTemplate).LogoURL == " ") (template as IMyNotificationTemplate).LogoURL = "";
            }

            //定义"SingleMessage"
            SingleMessage message = new SingleMessage();
            message.IsOffline = IsOffline; //是否离线
            // 1000 * 3600 * 12 = 43,200,000, well inside int range; the list and app pushes below
            // use the same value.
            message.OfflineExpireTime = 1000 * 3600 * 12; //离线时间
            // The template object itself is attached, so the Logo and LogoURL rewrites above
            // travel with the message.
            message.Data = template;

            //定义"目标用户
            Target target = new Target();
            // The target's app ID comes from this class's APPID, not from the template's AppId;
            // the caller sets that one separately.
            target.appId = APPID;
            target.clientId = ClientID;

            //若要查看任务结果，请把requestId保存下来，通过HTTP接口查询

            return push.pushMessageToSingle(message, target);
        }
        //根据列表推送
        private void PushMessageToList()
        {

            // Sends in two steps: getContentId registers the message, and the returned ID, not the
            // message, is pushed to the target list, which here holds only the static CLIENTID.
            IGtPush push = new IGtPush(HOST, APPKEY, MASTERSECRET);

            //定义"ListMessage"信息体
            ListMessage message = new ListMessage();
            NotyPopLoadTemplate template = NotyPopLoadTemplateDemo();
            message.IsOffline = false; //是否离线
            message.OfflineExpireTime = 1000 * 3600 * 12; //离线时间
            message.Data = template;

            //定义"目标用户"
            List<Target> targets = new List<Target>(); //用户集合

            Target target = new Target();
            target.appId = APPID;
            target.clientId = CLIENTID;
            targets.Add(target);


            String contentId = push.getContentId(message);
            String results = push.pushMessageToList(contentId, targets);
        }
        //为该应用所有的人发送信息
        private void pushMessageToApp()
        {

            // Sends a LinkTemplateDemo message to the whole app. Only AppIdList holds a value
            // (APPID); the phone type, province and tag lists are assigned empty rather than left
            // null.
            IGtPush push = new IGtPush(HOST, APPKEY, MASTERSECRET);

            AppMessage message = new AppMessage();
            LinkTemplate template = LinkTemplateDemo();
            message.IsOffline = false; //是否离线
            message.OfflineExpireTime = 1000 * 3600 * 12; //离线时间
            message.Data = template;

            List<String> AppIdList = new List<string>();
            AppIdList.Add(APPID);
            List<String> phoneTypeList = new List<String>();
            List<String> provinceList = new List<String>();
            List<String> tagList = new List<String>();

            message.AppIdList = AppIdList;
            message.PhoneTypeList = phoneTypeList;
            message.ProvinceList = provinceList;
            message.TagList = tagList;


            String results = push.pushMessageToApp(message);
        }

        //发送消息到透传
        public TransmissionTemplate TransmissionTemplateDemo()
        {


            // Builds a transmission template from the current APPID and APPKEY with a fixed type
            // and content; it sends nothing itself.
            TransmissionTemplate template = new TransmissionTemplate();
            template.AppId = APPID;
            template.AppKey = APPKEY;
            template.TransmissionType = ("1"); ///(enum) 透传消息类型: 1:收到消息立即启动应用; 2:收到消息不立即启动应用  
            template.TransmissionContent = ("8888888"); ///透传内容   
            return template;
        }
        //发送一个消息并且打开一个页面
        public LinkTemplate LinkTemplateDemo()
        {
            // Builds the link template that pushMessageToApp sends. Logo and LogoURL are set
            // directly to empty strings, so the single-space rewrite in PushMessageToSingle never
            // applies here.
            LinkTemplate template = new LinkTemplate();
            template.AppId = APPID;
            template.AppKey = APPKEY;
            template.Title = ("请填写通知标题");
            template.Text = ("请填写通知内容");
            template.Logo = ("");
            template.LogoURL = "";
            template.Url = "http://www.baidu.com";
            template.IsRing = (true);
            template.IsVibrate = (true);
            template.IsClearable = (true);
            return template;
        }
        public NotyPopLoadTemplate NotyPopLoadTemplateDemo()
        {
            // Builds the notification, pop-up and download template that PushMessageToList sends.
            // AppId and AppKey come from the current properties; every other field is a fixed
            // literal.
            NotyPopLoadTemplate template = new NotyPopLoadTemplate();
            template.AppId = APPID;
            template.AppKey = APPKEY;

            //通知栏
            template.NotyTitle = ("请填写通知标题");
            template.NotyContent = ("请填写通知内容");
            template.NotyIcon = ("icon.png"); ///通知栏显示本地图片  
            template.LogoURL = "http://www-igexin.qiniudn.com/wp-content/uploads/2013/08/logo_lorleto1.png";

            ///弹框   
            template.PopTitle = ("弹框标题");
            template.PopContent = ("弹框内容");
            template.PopImage = ("");
            template.PopButton1 = ("下载"); ///左键   
            template.PopButton2 = ("取消"); ///右键   

            ///下载   
            template.LoadTitle = ("下载标题");
            template.LoadIcon = ("file://push.png");
            template.LoadUrl = "http://www.appchina.com/market/d/425201/cop.baidu_0/com.gexin.im.apk";

            ///以下两项为可选   
            template.IsActived = (true); ///通知栏栏显示设置   
            template.IsAutoInstall = (true); ///是否自动安装   
            template.IsBelled = (true); ///开启铃声   
            template.IsVibrationed = (true); ///开启震动   
            template.IsCleared = (true); ///开启清除方式   
            return template;
        }

        //查询用户状态
        public String getUserStatus()
        {
            IGtPush push = new IGtPush(HOST, APPKEY, MASTERSECRET);

            // Queries the status of the static CLIENTID under APPID, not of an ID chosen by the
            // caller, because the method takes no arguments.
            return push.getClientIdStatus(APPID, CLIENTID);
        }
    }
}
