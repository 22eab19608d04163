// Plays the COM client's part: sets the push settings, fills both templates through their
// interfaces, pushes each to one device, stops the task and asks for the fixed client's status.
// Usage: LorletoServerApi.Example HOST APPID APPKEY MASTERSECRET CLIENTID
using System;
using System.Text.Json.Nodes;
using LorletoServerApi;

ILorletoServerApi api = new LorletoServerApiClass();
api.HOST = args[0];
api.APPID = args[1];
api.APPKEY = args[2];
api.MASTERSECRET = args[3];

IMyNotificationTemplate notification = new MyNotificationTemplate();
notification.Title = "Notice";
notification.Text = "A record has changed";
notification.Logo = " ";
notification.LogoURL = "";
notification.IsRing = true;
notification.TransmissionType = "1";
notification.TransmissionContent = "record-changed";
IMyTemplate notificationTemplate = (IMyTemplate)notification;
notificationTemplate.AppId = api.APPID;
notificationTemplate.AppKey = api.APPKEY;
notificationTemplate.setPushInfo("open", 1, "A record has changed", "default", "", "", "", "");

IMyTransTemplate transmission = new MyTransmissionTemplate();
transmission.TransmissionType = "2";
transmission.TransmissionContent = "8888888";

foreach (IMyTemplate template in new[] { notificationTemplate, (IMyTemplate)transmission })
{
    string reply = api.PushMessageToSingle(template, args[4], true);
    Console.WriteLine($"PushMessageToSingle({template.GetType().Name}): {reply}");
    string taskId = (string)JsonNode.Parse(reply)["taskId"];
    if (taskId != null) Console.WriteLine($"taskStop({taskId}): {api.taskStop(taskId)}");
}
Console.WriteLine($"getUserStatus: {api.getUserStatus()}");
