// Renders a template file with name=value pairs from the command line, e.g.
//   dotnet run --project 002_TemplateEngine/example -- 002_TemplateEngine/example/hello.txt name=World
using System;
using System.IO;

if (args.Length < 1)
{
    Console.Error.WriteLine("usage: TemplateExample <template file> [name=value ...]");
    return 1;
}
// The class shares its namespace's name, so it is written in full.
var engine = new TemplateEngine.TemplateEngine();
foreach (string pair in args[1..])
{
    int eq = pair.IndexOf('=');
    if (eq <= 0)
    {
        Console.Error.WriteLine("not a name=value pair: " + pair);
        return 1;
    }
    engine.AddValue(pair[..eq], pair[(eq + 1)..]);
}
engine.Template = File.ReadAllText(args[0]);
Console.Write(engine.Generate());
return 0;
