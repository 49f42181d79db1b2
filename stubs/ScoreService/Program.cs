// Stand-in for the game's high-score web service: ScoreService.asmx, SOAP 1.1, namespace http://tempuri.org/.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;

// The port is the first argument, else SCORESERVICE_PORT, else 8765 (0 picks a free one).
string port = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("SCORESERVICE_PORT") ?? "8765";
XNamespace soap = "http://schemas.xmlsoap.org/soap/envelope/";
XNamespace ns = "http://tempuri.org/";
List<ScoreEntry> scores = new List<ScoreEntry>();

IEnumerable<ScoreEntry> TopTen(string game, bool today)
{
    return scores.Where(s => s.Game == game && (!today || s.Time.Date == DateTime.Today)).OrderByDescending(s => s.Score).Take(10).ToList();
}

bool Enters(IEnumerable<ScoreEntry> top, int score)
{
    return top.Count() < 10 || score > top.Min(s => s.Score);
}

IEnumerable<XElement> Records(IEnumerable<ScoreEntry> top)
{
    return top.Select(s => new XElement(ns + "ScoreRecord",
        new XElement(ns + "Score", s.Score), new XElement(ns + "Wave", s.Wave), new XElement(ns + "Name", s.Name), new XElement(ns + "Time", s.Time)));
}

WebApplication app = WebApplication.Create();
app.Urls.Add("http://127.0.0.1:" + port);
app.MapPost("/ScoreService.asmx", async (HttpContext context) =>
{
    string operation = context.Request.Headers["SOAPAction"].ToString().Trim('"').Substring(ns.NamespaceName.Length);
    XElement request = (await XDocument.LoadAsync(context.Request.Body, LoadOptions.None, context.RequestAborted)).Root.Element(soap + "Body").Element(ns + operation);
    string game = (string)request.Element(ns + "gameName");
    XElement result;
    lock (scores)
    {
        switch (operation)
        {
            case "IsHighScore":
                int score = (int)request.Element(ns + "score");
                result = new XElement(ns + "IsHighScoreResult", Enters(TopTen(game, true), score) || Enters(TopTen(game, false), score));
                break;
            case "AddScore":
                scores.Add(new ScoreEntry(game, (int)request.Element(ns + "score"), (int)request.Element(ns + "wave"), (string)request.Element(ns + "name"), DateTime.Now));
                result = null;
                break;
            case "GetTodaysScores":
                result = new XElement(ns + "GetTodaysScoresResult", Records(TopTen(game, true)));
                break;
            case "GetAllTimeScores":
                result = new XElement(ns + "GetAllTimeScoresResult", Records(TopTen(game, false)));
                break;
            default:
                throw new InvalidOperationException("Unknown SOAPAction " + operation);
        }
    }
    XElement envelope = new XElement(soap + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", soap),
        new XElement(soap + "Body", new XElement(ns + (operation + "Response"), new XAttribute("xmlns", ns.NamespaceName), result)));
    context.Response.ContentType = "text/xml; charset=utf-8";
    await context.Response.WriteAsync("<?xml version=\"1.0\" encoding=\"utf-8\"?>" + envelope.ToString(SaveOptions.DisableFormatting));
});
app.Start();
Console.WriteLine("ScoreService listening on " + app.Urls.First() + "/ScoreService.asmx");
app.WaitForShutdown();

record ScoreEntry(string Game, int Score, int Wave, string Name, DateTime Time);
