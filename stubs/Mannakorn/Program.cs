// A small replacement for the verse server mannakorn.se: GET /xml/random/ answers with a verse, picked
// at random from verses.xml, as an XML document whose root holds its Quote and Reference.
// Start it on this machine only: dotnet run --project stubs/Mannakorn -- --urls http://127.0.0.1:PORT
using System.Xml.Linq;

var verses = XDocument.Load(Path.Combine(AppContext.BaseDirectory, "verses.xml")).Root.Elements().ToArray();
var app = WebApplication.Create(args);
app.MapGet("/xml/random/", () => Results.Content(verses[Random.Shared.Next(verses.Length)].ToString(), "text/xml"));
app.Run();
