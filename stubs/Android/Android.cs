// Stand-in for Mono.Android: the Android types and members the app uses. What the phone shows is
// printed through Host; starting and finishing activities goes through Host's back stack.
using System.Xml.Linq;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string Camera = "android.permission.CAMERA";
            public const string RecordAudio = "android.permission.RECORD_AUDIO";
        }
    }
}

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
    }

    public enum Result { Canceled = 0, Ok = -1 }

    public class Application : Context
    {
        public static Context Context { get; internal set; }
    }

    public class Activity : Context
    {
        internal readonly Dictionary<int, View> views = new Dictionary<int, View>();

        public Window Window { get; } = new Window();

        protected internal virtual void OnCreate(Bundle savedInstanceState) { }
        protected internal virtual void OnResume() { }
        protected internal virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) { }

        public virtual bool OnKeyDown(Keycode keyCode, KeyEvent e)
        {
            if (keyCode != Keycode.Back) return false;
            Finish();
            return true;
        }

        public void Finish() => Host.Finish(this);

        public void StartActivityForResult(Intent intent, int requestCode) => Host.StartForResult(this, intent, requestCode);

        /// <summary>Inflates Resources/layout/NAME.xml, NAME being the layout's field in the app's Resource.Layout.</summary>
        public void SetContentView(int layoutResID)
        {
            Type resource = GetType().Assembly.GetTypes().First(t => t.Name == "Resource");
            string name = resource.GetNestedType("Layout").GetFields().First(f => (int)f.GetValue(null) == layoutResID).Name;
            foreach (XElement element in XDocument.Load(Path.Combine(Host.Folder, "Resources", "layout", name + ".xml")).Descendants())
            {
                string tag = element.Name.LocalName;
                tag = tag.Contains('.') ? string.Join(".", tag.Split('.').Select(s => char.ToUpper(s[0]) + s.Substring(1))) : "Android.Widget." + tag;
                Type type = typeof(View).Assembly.GetType(tag);
                string id = (string)element.Attribute(Host.AndroidNs + "id");
                // Elements with no id, or with no matching widget class, are skipped here, whereas
                // Android's inflater builds every view in the layout and throws on an unknown tag.
                if (type == null || id == null) continue;
                views[(int)resource.GetNestedType("Id").GetField(id.Substring(id.IndexOf('/') + 1)).GetValue(null)] = (View)Activator.CreateInstance(type, this);
            }
        }

        public T FindViewById<T>(int id) where T : View => views.TryGetValue(id, out View view) ? view as T : null;
    }
}

namespace Android.Content
{
    [Flags]
    public enum ActivityFlags { ResetTaskIfNeeded = 0x200000, NewTask = 0x10000000 }

    public class Context : Java.Lang.Object
    {
        public PackageManager PackageManager { get; } = new PackageManager();

        public string PackageName => (string)Host.Manifest().Root.Attribute("package");

        public void StartActivity(Intent intent)
        {
            // An intent without a component is only printed here, whereas Android resolves it to
            // another app and throws ActivityNotFoundException when none matches.
            if (intent.Component != null) Host.Start(intent.Component);
            else Host.Print("handed to another app: " + intent);
        }
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionGetContent = "android.intent.action.GET_CONTENT";
        public const string CategoryOpenable = "android.intent.category.OPENABLE";

        internal readonly Type Component;
        string action, mimeType, title;
        ActivityFlags flags;
        Intent target;
        readonly List<string> categories = new List<string>();

        public Intent() { }
        public Intent(string action) { this.action = action; }
        public Intent(Context packageContext, Type type) { Component = type; }

        public Android.Net.Uri Data { get; private set; }
        public string DataString => Data?.ToString();
        public ClipData ClipData { get; set; }

        public void SetAction(string action) => this.action = action;
        public void SetFlags(ActivityFlags flags) => this.flags = flags;
        public void SetData(Android.Net.Uri data) => Data = data;
        public void SetType(string type) => mimeType = type;
        public void AddCategory(string category) => categories.Add(category);

        public static Intent CreateChooser(Intent target, string title) =>
            new Intent("android.intent.action.CHOOSER") { target = target, title = title };

        public override string ToString() => string.Join(" ", new object[] { title, action, Data, mimeType, flags == 0 ? null : flags }
            .Concat(categories).Append(target).Where(part => part != null));
    }

    public class ClipData : Java.Lang.Object
    {
        readonly List<Item> items = new List<Item>();

        /// <summary>
        /// The label and MIME types are dropped, unlike Android, which keeps them in the clip's
        /// description.
        /// </summary>
        public ClipData(string label, string[] mimeTypes, Item item) => items.Add(item);

        public int ItemCount => items.Count;
        public void AddItem(Item item) => items.Add(item);
        public Item GetItemAt(int index) => items[index];

        public class Item : Java.Lang.Object
        {
            public Item(Android.Net.Uri uri) => Uri = uri;
            public Android.Net.Uri Uri { get; }
        }
    }
}

namespace Android.Content.PM
{
    public enum Permission { Denied = -1, Granted = 0 }

    public class PackageInfo : Java.Lang.Object
    {
        public string VersionName { get; internal set; }
    }

    public class PackageManager : Java.Lang.Object
    {
        public PackageInfo GetPackageInfo(string packageName, int flags)
        {
            XElement manifest = Host.Manifest().Root;
            // This stub throws ArgumentException where Android throws
            // PackageManager.NameNotFoundException, and it ignores the flags argument.
            if ((string)manifest.Attribute("package") != packageName) throw new ArgumentException("NameNotFoundException: " + packageName);
            return new PackageInfo { VersionName = (string)manifest.Attribute(Host.AndroidNs + "versionName") };
        }
    }
}

namespace Android.OS
{
    public class Bundle : Java.Lang.Object { }

    public enum BuildVersionCodes { Lollipop = 21, Q = 29 }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>
            /// Always Q here, whatever the device, whereas Android reports the API level of the
            /// device it runs on.
            /// </summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.Q;
        }
    }
}

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute { }

    public static class ResourceIdManager
    {
        // One assembly holds all of the app's resources, so no library's ids need updating.
        public static void UpdateIdValues() { }
    }
}

namespace Android.Graphics
{
    public enum Format { Translucent = -3 }
}

namespace Android.Views
{
    public enum Keycode { Back = 4 }
    public enum ViewStates { Visible = 0, Gone = 8 }

    [Flags]
    public enum SoftInput { StateHidden = 0x2, AdjustResize = 0x10 }

    public class KeyEvent : Java.Lang.Object { }

    public class Window : Java.Lang.Object
    {
        SoftInput softInputMode;
        Android.Graphics.Format format;

        /// <summary>
        /// The mode and format are only stored, so unlike on Android the window's keyboard
        /// behaviour and pixel format never change.
        /// </summary>
        public void SetSoftInputMode(SoftInput mode) => softInputMode = mode;
        public void SetFormat(Android.Graphics.Format format) => this.format = format;
    }

    public class View : Java.Lang.Object
    {
        ViewStates visibility;

        public View(Context context) { }

        public ViewStates Visibility
        {
            get => visibility;
            set { if (visibility != value) Host.Print($"{GetType().Name} {value}"); visibility = value; }
        }
    }
}

namespace Android.Widget
{
    public enum ToastLength { Short, Long }

    public class ProgressBar : View
    {
        int progress;

        public ProgressBar(Context context) : base(context) { }

        public int Progress
        {
            get => progress;
            set { if (progress != value) Host.Print($"ProgressBar progress {value}"); progress = value; }
        }
    }

    public class Toast : Java.Lang.Object
    {
        string text;

        /// <summary>
        /// The duration is ignored and Show prints at once, whereas Android shows the toast for a
        /// short or long time.
        /// </summary>
        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast { text = text };

        public void Show() => Host.Print("toast: " + text);
    }
}

namespace Android.Net
{
    /// <summary>A URI kept as written: scheme and host are cut from the text, their case unchanged.</summary>
    public class Uri : Java.Lang.Object
    {
        readonly string text;

        Uri(string text) => this.text = text;

        public static Uri Parse(string uriString) => new Uri(uriString);

        public string Scheme => text.IndexOf(':') > 0 ? text.Substring(0, text.IndexOf(':')) : null;

        public string Host
        {
            get
            {
                int start = text.IndexOf("//");
                if (start < 0) return null;
                string authority = text.Substring(start + 2).Split('/', '?', '#')[0];
                authority = authority.Substring(authority.LastIndexOf('@') + 1);
                return authority.Contains(':') ? authority.Substring(0, authority.IndexOf(':')) : authority;
            }
        }

        public override string ToString() => text;
    }
}
