// The stand-in phone: starts the app the way Android does, then reads typed lines as the user's
// and the page's actions, one call into the app each (see README.md).
using System.Reflection;
using Android.App;

Host.Launch(Assembly.Load("TELTAVIK"));
string line;
while (Host.Top != null && (line = Console.ReadLine()) != null)
{
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0) continue;
    string[] rest = words.Skip(1).ToArray();
    switch (words[0])
    {
        case "tap": Host.Tap(rest[0]); break;
        case "progress": Host.Progress(int.Parse(rest[0])); break;
        case "title": Host.Title(string.Join(" ", rest)); break;
        case "ssl": Host.Ssl(); break;
        case "upload": Host.Upload(); break;
        case "pick": Host.Pick(rest); break;
        case "cancel": Host.Cancel(); break;
        case "webperm": Host.WebPermission(rest[0], rest.Skip(1).ToArray()); break;
        case "allow": Host.Allow(); break;
        case "deny": Host.Deny(); break;
        case "back": Host.Back(); break;
        case "quit": return;
        default: Console.WriteLine("unknown: " + line); break;
    }
}
