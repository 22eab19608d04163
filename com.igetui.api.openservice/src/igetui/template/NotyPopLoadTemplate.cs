/*
 * Settings of a notification that leads to a pop-up and a download; every member is a plain
 * property that IGtPush serializes under its own name, with no checks.
 */
namespace com.igetui.api.openservice.igetui.template
{
    /// <summary>
    /// A notification that opens a pop-up, whose button downloads LoadUrl.
    /// </summary>
    public class NotyPopLoadTemplate : ITemplate
    {
        public string AppId { get; set; }
        public string AppKey { get; set; }
        public string NotyTitle { get; set; }
        public string NotyContent { get; set; }
        public string NotyIcon { get; set; }
        public string LogoURL { get; set; }
        public string PopTitle { get; set; }
        public string PopContent { get; set; }
        public string PopImage { get; set; }
        public string PopButton1 { get; set; }
        public string PopButton2 { get; set; }
        public string LoadTitle { get; set; }
        public string LoadIcon { get; set; }
        public string LoadUrl { get; set; }
        /// <summary>
        /// These five flags are false until set, and a false flag is sent like any other value.
        /// </summary>
        public bool IsActived { get; set; }
        public bool IsAutoInstall { get; set; }
        public bool IsBelled { get; set; }
        public bool IsVibrationed { get; set; }
        public bool IsCleared { get; set; }
    }
}
