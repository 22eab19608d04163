/*
 * Declares the contracts COM callers use. ILorletoServerApi holds the push host and credentials
 * and exposes three operations. The template interfaces add AppId/AppKey, transmission fields and
 * notification fields on top of the SDK's ITemplate, so a template can be filled through
 * interfaces alone.
 */
using System;

namespace LorletoServerApi
{
    //结构类
    public interface ILorletoServerApi
    {
        String APPID { get; set; } //应用ID
        String APPKEY { get; set; } //APPKEY
        String MASTERSECRET { get; set; } //MASTERSECRET
        String HOST { get; set; } //推送的域名地址
        /// <summary>
        /// Takes IMyTemplate, but the implementation also tests for IMyNotificationTemplate; that
        /// works because the concrete notification class implements both interfaces.
        /// </summary>
        String PushMessageToSingle(IMyTemplate template, String ClientID, bool IsOffline);
        String getUserStatus();
        bool taskStop(String task);
    }
    public interface IMyTemplate : com.igetui.api.openservice.ITemplate
    {
        string AppId { get; set; }
        string AppKey { get; set; }
        void setPushInfo(string actionLocKey, int badge, string message, string sound, string payload, string locKey, string locArgs, string launchImage);
    }
    public interface IMyNotificationTemplate : IMyTransTemplate, com.igetui.api.openservice.ITemplate
    {
        bool IsClearable { get; set; }
        bool IsRing { get; set; }
        bool IsVibrate { get; set; }
        string Logo { get; set; }
        string LogoURL { get; set; }
        string Text { get; set; }
        string Title { get; set; }
    }
    public interface IMyTransmissionTemplate : IMyTransTemplate, com.igetui.api.openservice.ITemplate
    {
    }
    /// <summary>
    /// Shared base for both template kinds, so either one can have its transmission content and
    /// type set through a single interface.
    /// </summary>
    public interface IMyTransTemplate : com.igetui.api.openservice.ITemplate
    {
        string TransmissionContent { get; set; }
        string TransmissionType { get; set; }
    }
}
