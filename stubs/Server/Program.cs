// Stand-in for the product's back end and the outside pages the app fetches: runs the server alone (--urls URL).
using System;
using ElroTra.Stubs.Server;
using Microsoft.Extensions.Hosting;

var url = "http://127.0.0.1:5080";
for (var i = 0; i < args.Length - 1; i++)
{
    if (args[i] == "--urls")
        url = args[i + 1];
}
using var host = ServerHost.Start(url);
Console.WriteLine("ElroTra stand-in server listening on " + host.Url);
host.App.WaitForShutdown();
