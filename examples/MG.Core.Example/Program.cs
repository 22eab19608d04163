// Starts a Dpis listener for record-change notices and a Mipf listener on the queue named by the
// first argument, sends a notice through Edc and through Dpis and texts through SendMg, and prints
// what it sends and what arrives. Broker and switches come from App.config.
using System;
using System.Threading;
using MG.Core.Model;

string queue = args.Length > 0 ? args[0] : "ExampleQueue";
var notices = new MG.Core.Dpis.MgMethod();
notices.Listener += model => Console.WriteLine($"Dpis listener: {model.SystemType} patient {model.PatientId} data {model.DataId} mongo {model.MongoId} project {model.ProjectId}: {model.Text}");
notices.StartListener();
var texts = new MG.Core.Mipf.MgMethod();
texts.Listener += message => Console.WriteLine($"Mipf listener on {queue}: {((Apache.NMS.ITextMessage)message).Text}");
texts.StartListener(queue);

void Print(string what, MgResult result) => Console.WriteLine($"{what}: IsSuccess {result.IsSuccess} {result.Msg}");
var edc = new MG.Core.Edc.MgMethod();
Print("Edc notice", edc.SendDataChangeMg(new ChangeMgModel { PatientId = "P1", DataId = "D1", MongoId = "M1", ProjectId = "J1", Text = "changed in Edc" }));
Print("Dpis notice", new MG.Core.Dpis.MgMethod().SendDataChangeMg(new ChangeMgModel { PatientId = "P2", DataId = "D2", MongoId = "M2", ProjectId = "J2", Text = "changed in Dpis" }));
Print($"Text to {queue}", edc.SendMg("hello " + queue, queue));
Print("EdcRandomChange text", edc.SendMg("no project id", MG.Core.Common.MgName.EdcRandomChange));
Print("Empty model", edc.SendDataChangeMg(null));
Thread.Sleep(2000);
notices.connection.Close();
texts.connection.Close();
