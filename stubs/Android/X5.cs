// Stand-in for Tencent's X5 SDK (TBS): QbSdk's set-up calls, and a WebView with no network whose
// page events come from the phone (Host). The base clients do what X5's do when not overridden.
using Android.Content;
using Android.Views;
using Com.Tencent.Smtt.Export.External.Interfaces;

namespace Com.Tencent.Smtt.Export.External.Interfaces
{
    public interface IWebResourceRequest
    {
        Android.Net.Uri Url { get; }
    }

    public interface ISslErrorHandler
    {
        void Cancel();
    }

    public interface ISslError { }

    public interface IPermissionRequest
    {
        Android.Net.Uri GetOrigin();
        string[] GetResources();
        void Grant(string[] resources);
        void Deny();
    }
}

namespace Com.Tencent.Smtt.Sdk
{
    public interface IValueCallback
    {
        void OnReceiveValue(Java.Lang.Object value);
    }

    public interface ITbsListener
    {
        void OnDownloadFinish(int p0);
        void OnDownloadProgress(int p0);
        void OnInstallFinish(int p0);
    }

    public static class QbSdk
    {
        public interface IPreInitCallback
        {
            void OnCoreInitFinished();
            void OnViewInitFinished(bool p0);
        }

        static IDictionary<string, Java.Lang.Object> settings;
        static ITbsListener listener;

        public static int TbsSdkVersion => 44286;

        public static bool IsTbsCoreInited { get; private set; }

        public static void InitTbsSettings(IDictionary<string, Java.Lang.Object> map)
        {
            settings = map;
            Host.Print("X5 settings: " + string.Join(", ", settings.Select(s => s.Key + "=" + s.Value)));
        }

        public static void SetTbsListener(ITbsListener tbsListener)
        {
            listener = tbsListener;
            Host.Print("X5 listener: " + listener?.GetType().Name);
        }

        public static void PreInit(Context context, IPreInitCallback callback) => Init("X5 PreInit", callback);

        public static void InitX5Environment(Context context, IPreInitCallback callback) => Init("X5 InitX5Environment", callback);

        /// <summary>
        /// Both set-up calls finish at once on the calling thread and always report the view as
        /// ready. The real SDK initialises in the background and can report false when its core
        /// fails to load.
        /// </summary>
        static void Init(string call, IPreInitCallback callback)
        {
            Host.Print(call);
            IsTbsCoreInited = true;
            callback?.OnCoreInitFinished();
            callback?.OnViewInitFinished(true);
        }
    }

    public class WebSettings : Java.Lang.Object
    {
        bool appCacheEnabled, supportMultipleWindows, allowFileAccessFromFileURLs;

        public string UserAgentString { get; set; } = "Mozilla/5.0 (Linux; Android 10) AppleWebKit/537.36 (KHTML, like Gecko) Version/4.0 Chrome/89.0.4389.72 Mobile Safari/537.36 ";
        public bool JavaScriptEnabled { get; set; }
        public bool DatabaseEnabled { get; set; }
        public bool DomStorageEnabled { get; set; }
        public bool AllowContentAccess { get; set; }
        public bool LoadsImagesAutomatically { get; set; }
        public string DefaultTextEncodingName { get; set; }
        public bool AllowFileAccess { get; set; }
        public bool JavaScriptCanOpenWindowsAutomatically { get; set; }
        public bool UseWideViewPort { get; set; }
        public bool LoadWithOverviewMode { get; set; }
        public int MixedContentMode { get; set; } = 1;

        /// <summary>
        /// These flags are only stored and nothing reads them, whereas the real settings change how
        /// pages load.
        /// </summary>
        public void SetAppCacheEnabled(bool flag) => appCacheEnabled = flag;
        public void SetSupportMultipleWindows(bool support) => supportMultipleWindows = support;
        public void SetAllowFileAccessFromFileURLs(bool flag) => allowFileAccessFromFileURLs = flag;
    }

    public class WebView : View
    {
        readonly List<string> history = new List<string>();

        public WebView(Context context) : base(context) { }

        public WebSettings Settings { get; } = new WebSettings();
        public WebViewClient WebViewClient { get; set; } = new WebViewClient();
        public WebChromeClient WebChromeClient { get; set; } = new WebChromeClient();
        public string Url => history.LastOrDefault();

        public void RequestFocusFromTouch() { }

        /// <summary>
        /// This only records and prints the address. Nothing is fetched, so progress, title and
        /// errors come from Host, not from a page.
        /// </summary>
        public void LoadUrl(string url)
        {
            history.Add(url);
            Host.Print("load " + url);
        }

        public bool CanGoBack() => history.Count > 1;

        public void GoBack()
        {
            history.RemoveAt(history.Count - 1);
            Host.Print("back to " + Url);
        }
    }

    public class WebViewClient : Java.Lang.Object
    {
        public virtual bool ShouldOverrideUrlLoading(WebView view, IWebResourceRequest request) => false;

        public virtual void OnReceivedSslError(WebView view, ISslErrorHandler handler, ISslError error) => handler.Cancel();
    }

    public class WebChromeClient : Java.Lang.Object
    {
        public class FileChooserParams : Java.Lang.Object { }

        public virtual void OnReceivedTitle(WebView view, string title) { }
        public virtual void OnProgressChanged(WebView view, int newProgress) { }
        public virtual void OpenFileChooser(IValueCallback uploadFile, string acceptType, string captureType) => uploadFile.OnReceiveValue(null);
        public virtual bool OnShowFileChooser(WebView webView, IValueCallback filePathCallback, FileChooserParams fileChooserParams) => false;
        public virtual void OnPermissionRequest(IPermissionRequest request) => request.Deny();
    }
}
