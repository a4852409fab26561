// Stand-in for the Android system that runs the app: it launches the app's MainLauncher activity,
// keeps the back stack, prints every visible effect and turns the phone's actions into the calls
// Android and X5 make into the app. Every call is serialized, from whichever thread it comes.
using System.Reflection;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Views;
using Com.Tencent.Smtt.Export.External.Interfaces;
using Com.Tencent.Smtt.Sdk;

public static class Host
{
    internal static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";
    static readonly object gate = new object();
    static readonly List<Activity> stack = new List<Activity>();
    static Assembly app;
    static (Activity activity, int requestCode) chooser;
    static (Activity activity, string[] permissions, int requestCode) dialog;

    /// <summary>Every line printed since the last Launch.</summary>
    public static readonly List<string> Log = new List<string>();

    public static Activity Top { get { lock (gate) return stack.LastOrDefault(); } }
    public static WebView Web => Top?.views.Values.OfType<WebView>().FirstOrDefault();
    internal static string Folder => Path.GetDirectoryName(app.Location);
    internal static XDocument Manifest() => XDocument.Load(Path.Combine(Folder, "Properties", "AndroidManifest.xml"));

    public static void Print(string line)
    {
        lock (gate) Log.Add(line);
        Console.WriteLine(line);
    }

    /// <summary>Starts the app as the launcher does: its MainLauncher activity, whose theme must exist.</summary>
    public static void Launch(Assembly appAssembly)
    {
        lock (gate)
        {
            app = appAssembly;
            stack.Clear();
            Log.Clear();
            chooser = default;
            dialog = default;
            Type launcher = app.GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            string theme = launcher.GetCustomAttribute<ActivityAttribute>().Theme;
            if (theme != null && !Directory.GetFiles(Path.Combine(Folder, "Resources", "values"), "*.xml")
                .SelectMany(f => XDocument.Load(f).Descendants("style")).Any(s => "@style/" + (string)s.Attribute("name") == theme))
                throw new InvalidOperationException("Resources.NotFoundException: " + theme);
            Application.Context = new Application();
            Start(launcher);
        }
    }

    internal static void Start(Type type)
    {
        lock (gate)
        {
            Activity top = stack.LastOrDefault();
            Activity activity = (Activity)Activator.CreateInstance(type);
            stack.Add(activity);
            Print("start " + type.Name);
            if (top?.GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory == true) Finish(top);
            activity.OnCreate(null);
            activity.OnResume();
        }
    }

    internal static void Finish(Activity activity)
    {
        lock (gate)
        {
            if (!stack.Remove(activity)) return;
            Print("finish " + activity.GetType().Name);
            if (stack.Count == 0) Print("app closed");
        }
    }

    internal static void StartForResult(Activity activity, Intent intent, int requestCode)
    {
        lock (gate) chooser = (activity, requestCode);
        Print($"chooser: {intent} (request {requestCode})");
    }

    internal static void RequestPermissions(Activity activity, string[] permissions, int requestCode)
    {
        lock (gate)
        {
            dialog = (activity, permissions, requestCode);
            if (permissions.Any(Declared)) Print($"permission dialog: {string.Join(", ", permissions)} (request {requestCode})");
            else Answer(false);
        }
    }

    static bool Declared(string permission) =>
        Manifest().Root.Elements("uses-permission").Any(e => (string)e.Attribute(AndroidNs + "name") == permission);

    /// <summary>The user's answer to the pending permission dialog; undeclared permissions stay denied.</summary>
    static void Answer(bool allow)
    {
        lock (gate)
        {
            var (activity, permissions, requestCode) = dialog;
            if (activity == null) return;
            dialog = default;
            activity.OnRequestPermissionsResult(requestCode, permissions,
                permissions.Select(p => allow && Declared(p) ? Permission.Granted : Permission.Denied).ToArray());
        }
    }

    public static void Allow() => Answer(true);
    public static void Deny() => Answer(false);

    /// <summary>A result for the last chooser opened.</summary>
    public static void Deliver(Result resultCode, Intent data)
    {
        lock (gate) chooser.activity?.OnActivityResult(chooser.requestCode, resultCode, data);
    }

    /// <summary>The user picks files in the last chooser: one as the result's data, several as ClipData.</summary>
    public static void Pick(params string[] uris)
    {
        Intent data = new Intent();
        if (uris.Length == 1) data.SetData(Android.Net.Uri.Parse(uris[0]));
        else
        {
            data.ClipData = new ClipData("files", new[] { "*/*" }, new ClipData.Item(Android.Net.Uri.Parse(uris[0])));
            foreach (string uri in uris.Skip(1)) data.ClipData.AddItem(new ClipData.Item(Android.Net.Uri.Parse(uri)));
        }
        Deliver(Result.Ok, data);
    }

    public static void Cancel() => Deliver(Result.Canceled, null);

    public static void Back()
    {
        lock (gate) Top?.OnKeyDown(Keycode.Back, new KeyEvent());
    }

    /// <summary>The user acts on the page once it is on screen: while the splash shows, wait for it (5 s at most).</summary>
    static void OnPage(Action<WebView> action)
    {
        for (int i = 0; i < 100 && Web == null && Top != null; i++) Thread.Sleep(50);
        lock (gate)
        {
            WebView web = Web;
            if (web == null) Print("no page on screen");
            else action(web);
        }
    }

    /// <summary>The page navigates to url: the client may take it, else the WebView loads it.</summary>
    public static void Tap(string url) =>
        OnPage(web => { if (!web.WebViewClient.ShouldOverrideUrlLoading(web, new Page(url))) web.LoadUrl(url); });

    public static void Progress(int newProgress) => OnPage(web => web.WebChromeClient.OnProgressChanged(web, newProgress));

    public static void Title(string title) => OnPage(web => web.WebChromeClient.OnReceivedTitle(web, title));

    public static void Ssl() => OnPage(web => web.WebViewClient.OnReceivedSslError(web, new Page(web.Url), new Page(web.Url)));

    /// <summary>The page's file input is tapped; what the page receives is printed.</summary>
    public static void Upload() =>
        OnPage(web => web.WebChromeClient.OnShowFileChooser(web, new Page(web.Url), new WebChromeClient.FileChooserParams()));

    /// <summary>The page asks for camera or microphone resources from origin.</summary>
    public static void WebPermission(string origin, params string[] resources) =>
        OnPage(web => web.WebChromeClient.OnPermissionRequest(new Page(origin, resources)));

    /// <summary>The page's side of a request: its navigation, SSL error, file input or permission request.</summary>
    class Page : Java.Lang.Object, IWebResourceRequest, ISslErrorHandler, ISslError, IValueCallback, IPermissionRequest
    {
        readonly string url;
        readonly string[] resources;

        public Page(string url, string[] resources = null)
        {
            this.url = url;
            this.resources = resources;
        }

        public Android.Net.Uri Url => Android.Net.Uri.Parse(url);
        public void Cancel() => Print("SSL error: load of " + url + " cancelled");
        public void OnReceiveValue(Java.Lang.Object value) => Print("page receives: " + (value?.ToString() ?? "null"));
        public Android.Net.Uri GetOrigin() => Url;
        public string[] GetResources() => resources;
        public void Grant(string[] granted) => Print($"page granted {url}: {string.Join(", ", granted)}");
        public void Deny() => Print($"page denied {url}: {string.Join(", ", resources)}");
    }
}
