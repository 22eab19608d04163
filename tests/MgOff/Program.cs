// Sends a notice and a text through MG.Core with the switches of its App.config, in a process of its
// own since MG.Core reads them once, and prints each result.
var edc = new MG.Core.Edc.MgMethod();
foreach (var result in new[] { edc.SendDataChangeMg(new MG.Core.Model.ChangeMgModel { Text = "off" }), edc.SendMg("off", "Test_Off") })
    System.Console.WriteLine($"{result.IsSuccess} {result.Msg}");
