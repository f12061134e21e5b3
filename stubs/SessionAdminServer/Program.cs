// Stands in for the application server's session administration web service (SessionAdmin.asmx),
// which the Diagnostics Console calls through its generated SOAP proxy
// (SessionAdminService/Reference.cs). It answers the two operations the proxy calls,
// GetActiveSessions and DisconnectSessions (document/literal wrapped, namespace
// http://sessionadmin.example/), at /AppServer/Admin/SessionAdmin.asmx.
//
// Usage: dotnet SessionAdminServer.dll SESSIONS_FILE [--urls http://127.0.0.1:PORT]
// (default http://127.0.0.1:8990). SESSIONS_FILE holds one session per line:
// UserName,SessionID,LastAccessed,IdleTime (LastAccessed as 2026-12-13T20:55:00); lines
// starting with # are skipped.
// The sessions are kept in memory; DisconnectSessions removes the given ids.

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;

if (args.Length < 1)
{
    Console.Error.WriteLine("usage: SessionAdminServer SESSIONS_FILE [--urls http://127.0.0.1:PORT]");
    return 2;
}

var sessions = new List<Session>();
foreach (var line in File.ReadAllLines(args[0]))
{
    if (string.IsNullOrWhiteSpace(line) || line.StartsWith("#"))
    {
        continue;
    }
    var parts = line.Split(',');
    sessions.Add(new Session(parts[0].Trim(), parts[1].Trim(),
        DateTime.Parse(parts[2].Trim(), CultureInfo.InvariantCulture), parts[3].Trim()));
}

XNamespace soap = "http://schemas.xmlsoap.org/soap/envelope/";
XNamespace ns = "http://sessionadmin.example/";

// The sessions file is not a configuration argument, so only the rest is handed on.
var builder = WebApplication.CreateBuilder(args.Skip(1).ToArray());
if (builder.Configuration["urls"] == null)
{
    builder.WebHost.UseUrls("http://127.0.0.1:8990");
}
var app = builder.Build();

app.MapPost("/AppServer/Admin/SessionAdmin.asmx", async (HttpContext context) =>
{
    var request = await XDocument.LoadAsync(context.Request.Body, LoadOptions.None, context.RequestAborted);
    var operation = request.Root?.Element(soap + "Body")?.Elements().FirstOrDefault();

    XElement result;
    lock (sessions)
    {
        if (operation?.Name == ns + "GetActiveSessions")
        {
            result = Response("GetActiveSessions", sessions);
        }
        else if (operation?.Name == ns + "DisconnectSessions")
        {
            var ids = operation.Element(ns + "sessionIDs")?.Elements(ns + "string").Select(e => e.Value).ToList()
                ?? new List<string>();
            sessions.RemoveAll(s => ids.Contains(s.SessionID));
            result = Response("DisconnectSessions", sessions);
        }
        else
        {
            context.Response.StatusCode = 500;
            result = new XElement(soap + "Fault",
                new XElement("faultcode", "soap:Client"),
                new XElement("faultstring", "Unknown operation " + operation?.Name));
        }
    }

    var envelope = new XDocument(new XElement(soap + "Envelope",
        new XAttribute(XNamespace.Xmlns + "soap", soap.NamespaceName),
        new XElement(soap + "Body", result)));
    context.Response.ContentType = "text/xml; charset=utf-8";
    await context.Response.WriteAsync(envelope.ToString(SaveOptions.DisableFormatting));
});

app.Run();
return 0;

XElement Response(string operation, IEnumerable<Session> list)
{
    return new XElement(ns + (operation + "Response"),
        new XElement(ns + (operation + "Result"),
            list.Select(s => new XElement(ns + "SessionInformation",
                new XElement(ns + "UserName", s.UserName),
                new XElement(ns + "SessionID", s.SessionID),
                new XElement(ns + "LastAccessed", XmlConvert.ToString(s.LastAccessed, XmlDateTimeSerializationMode.RoundtripKind)),
                new XElement(ns + "IdleTime", s.IdleTime)))));
}

record Session(string UserName, string SessionID, DateTime LastAccessed, string IdleTime);
