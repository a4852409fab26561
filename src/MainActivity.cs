/*
 * Hosts one web view that opens the portal page and keeps navigation, uploads and page permissions
 * in this activity. OnCreate sets up the browser SDK and web settings, starts the load, and
 * attaches two clients: one routes each link, and the other raises title and progress events that
 * feed a static title and the progress bar. Uploads run in two halves: the chrome client stores
 * the page's callback in a static field and opens a chooser, and OnActivityResult hands the chosen
 * URIs to that callback and clears it.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Com.Tencent.Smtt.Sdk;

using Java.Lang;

using Android.Graphics;
using Android;

namespace TELTAVIK
{
    [Activity(Label = "正品鉴")]
    ///
    /// Xamarin开发
    /// Android版
    /// 通过腾讯官方X5内核实现，创建程序说明
    /// 需使用  TBSSdk组件库
    ///
    public class MainActivity : Activity
    {
        /// <summary>
        /// Found in the inflated layout by OnCreate; OnKeyDown uses its history for the Back key.
        /// </summary>
        Com.Tencent.Smtt.Sdk.WebView webviewMain;
        /// <summary>
        /// Shown and hidden by the progress handler as page loads advance.
        /// </summary>
        Android.Widget.ProgressBar myBrowserPBar;
        /// <summary>
        /// Static, so it can be read without an activity instance; each title received overwrites
        /// the last one.
        /// </summary>
        public static string currentPageTitle;
        /// <summary>
        /// Start page, and the only host whose https pages get their permission requests granted in
        /// OnPermissionRequest.
        /// </summary>
        private const string PortalUrl = "https://portal.example/index.asp";

        /// <summary>
        /// Signatures for the chrome client's events, so the activity can react without the client
        /// knowing its fields.
        /// </summary>
        public delegate void MyWebViewTitleDelegate(string title);
        public delegate void MyWebViewProgressChangedDelegate(int newProgress);

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            Xamarin.Essentials.Platform.Init(this, savedInstanceState);

            // The layout must be set before FindViewById, or both lookups return null.
            SetContentView(Resource.Layout.activity_main);
            webviewMain = FindViewById<Com.Tencent.Smtt.Sdk.WebView>(Resource.Id.mWebview);
            myBrowserPBar = FindViewById<Android.Widget.ProgressBar>(Resource.Id.myBrowserPBar);

            // SDK loader options, applied before any core initialisation below.
            Dictionary<string, Java.Lang.Object> map = new Dictionary<string, Java.Lang.Object>();
            map.Add("use_speedy_classloader", true);
            map.Add("use_dexloader_service", true);
            QbSdk.InitTbsSettings(map);
            QbSdk.SetTbsListener(new TbsListener());

            // Pre-initialisation runs only while the core is not yet ready; InitX5Environment runs
            // in both cases with the same callback instance.
            if (!QbSdk.IsTbsCoreInited)
            {
                #region QbSdk预初始化回调监听
                // preInitCallback is already set here, because field initialisers run before
                // OnCreate.
                QbSdk.PreInit(this, preInitCallback);
                #endregion
            }
            QbSdk.InitX5Environment(this, preInitCallback);

            Window.SetSoftInputMode(SoftInput.AdjustResize | SoftInput.StateHidden);
            Window.SetFormat(Format.Translucent);


            // These flags are static on config, so the values set here hold for the whole process.
            config.canStartWait = true;
            config.showSplash = false;
            // Flags 0 reads the installed package's basic info; the version name is shown in the
            // toast and added to the user agent.
            string versionName = this.PackageManager.GetPackageInfo(this.PackageName, 0).VersionName;
            Toast.MakeText(this, "当前版本:" + versionName, ToastLength.Long).Show();
            webviewMain.RequestFocusFromTouch();

            // Appends a fixed token and the app version to the existing user agent, so pages can
            // tell this shell apart from a plain browser.
            WebSettings webSetting = webviewMain.Settings;
            //动态获取apk版本
            webSetting.UserAgentString = webSetting.UserAgentString + "MicroMessenger/8.0.23.2160(0x28001751) ZPJWebView/" + versionName;
            webSetting.JavaScriptEnabled = true;
            webSetting.DatabaseEnabled = false;//api("20.2")移除Database API 设置。直接赋值false完全不使用数据库存储，还不影响正常的内核存储功能
            webSetting.SetAppCacheEnabled(false);
            webSetting.DomStorageEnabled = true;
            webSetting.AllowContentAccess = true;
            webSetting.LoadsImagesAutomatically = true;
            webSetting.DefaultTextEncodingName = "utf-8";
            webSetting.AllowFileAccess = true;
           webSetting.SetSupportMultipleWindows(true);//嵌套视图
            webSetting.JavaScriptCanOpenWindowsAutomatically = true;
            // JavaScript in file: pages may not read other file: URLs, although file access itself
            // is allowed above.
            webSetting.SetAllowFileAccessFromFileURLs(false);
            webSetting.UseWideViewPort = true; //将图片调整到适合webview的大小  
            webSetting.LoadWithOverviewMode = true;//缩放至屏幕的大小 

            Toast.MakeText(this, "X5内核！" + Com.Tencent.Smtt.Sdk.QbSdk.TbsSdkVersion.ToString(), ToastLength.Long).Show();
            webviewMain.LoadUrl(PortalUrl);
            webviewMain.WebViewClient = new CustWebViewClient(this, this);

            MyWebChromeClient myWebChromeClient = new MyWebChromeClient(this);
            // Both handlers must be attached before the client is set, because the client raises
            // its events without a null check and would throw with no subscriber.
            myWebChromeClient.GetWebViewTitleDelegate += this.MyWebChromeClient_GetWebViewTitleDelegate;
            myWebChromeClient.GetWebViewProgressChangedDelegate += this.MyWebChromeClient_GetWebViewProgressChangedDelegate;

            webviewMain.WebChromeClient = myWebChromeClient;

        }
        //权限申请
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            // Lets Xamarin.Essentials complete its own pending permission requests; the request
            // made in ShouldOverrideUrlLoading also arrives here.
            Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);

            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        /// <summary>
        /// Every update shows the bar and sets its value; at 100 it is hidden. Example: 40 shows a
        /// bar at 40, then 100 removes it from the layout.
        /// </summary>
        private void MyWebChromeClient_GetWebViewProgressChangedDelegate(int newProgress)
        {
            myBrowserPBar.Visibility = Android.Views.ViewStates.Visible;
            myBrowserPBar.Progress = newProgress;

            if (newProgress == 100)
            {
                myBrowserPBar.Visibility = Android.Views.ViewStates.Gone;
            }
        }

        public PreInitCallback preInitCallback = new PreInitCallback();


        private void MyWebChromeClient_GetWebViewTitleDelegate(string title)
        {
            currentPageTitle = title;
        }

        /// <summary>
        /// 重写物理返回键操作
        /// </summary>
        /// <param name="keyCode"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public override bool OnKeyDown([GeneratedEnum] Keycode keyCode, KeyEvent e)
        {
            // With history, Back goes one page back in the web view and the key is consumed;
            // without history, the activity's default handling applies.
            if (keyCode == Keycode.Back && webviewMain.CanGoBack())
            {
                webviewMain.GoBack();
                return true;
            }
            else
            {
                return base.OnKeyDown(keyCode, e);
            }

        }

        #region 文件传输回调
        /// <summary>
        /// Request code shared with the chrome client's chooser, so OnActivityResult can tell its
        /// own result apart.
        /// </summary>
        private static int FILE_CHOOSER_RESULT_CODE = 10000;
        /// <summary>
        /// Callback for a single URI, set by the OpenFileChooser overloads.
        /// </summary>
        private static IValueCallback uploadMessage;
        /// <summary>
        /// Callback for a URI array, set by OnShowFileChooser; OnActivityResult uses it first when
        /// both are set.
        /// </summary>
        private static IValueCallback uploadMessageAboveL;

        /// <summary>
        /// 文件选择结果回调
        /// </summary>
        /// <param name="requestCode"></param>
        /// <param name="resultCode"></param>
        /// <param name="data"></param>

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            if (requestCode == FILE_CHOOSER_RESULT_CODE)
            {
                // With no pending callback there is nothing to deliver to, so only a toast is
                // shown.
                if (null == uploadMessage && null == uploadMessageAboveL)
                {
                    Android.Widget.Toast.MakeText(this, "系统不支持！", Android.Widget.ToastLength.Long).Show();
                    return;
                }
                if (resultCode == Result.Ok)
                {
                    // A single URI from the intent's data, or null when there is no intent.
                    Android.Net.Uri result = (data != null && resultCode == Result.Ok) ? data.Data : null;
                    if (null != uploadMessageAboveL)
                    {
                        // The array callback gets the full selection, including several items from
                        // ClipData.
                        OnActivityResultAboveL(requestCode, resultCode, data);
                    }
                    else if (null != uploadMessage)
                    {
                        // Cleared right after delivery so the same callback is never answered
                        // twice.
                        uploadMessage.OnReceiveValue(result);
                        uploadMessage = null;
                    }
                }
                else
                {
                    // On cancel both callbacks get null and are cleared, as in the OK branch.
                    if (null != uploadMessage)
                    {
                        uploadMessage.OnReceiveValue(null);
                        uploadMessage = null;
                    }
                    if (null != uploadMessageAboveL)
                    {
                        uploadMessageAboveL.OnReceiveValue(null);
                        uploadMessageAboveL = null;
                    }
                    Android.Widget.Toast.MakeText(this, "未选择任何文件...", Android.Widget.ToastLength.Long).Show();
                }
            }
        }

        protected void OnActivityResultAboveL(int requestCode, Result resultCode, Intent intent)
        {
            // Reached only from OnActivityResult with the array callback set; the guard also
            // covers direct calls.
            if (requestCode != FILE_CHOOSER_RESULT_CODE || uploadMessageAboveL == null)
            {
                Android.Widget.Toast.MakeText(this, "不支持！", Android.Widget.ToastLength.Long).Show();
                return;
            }
            // Stays null on cancel or with no intent, and the page then gets null.
            Android.Net.Uri[] results = null;
            if (resultCode == Result.Ok)
            {
                if (intent != null)
                {
                    string dataString = intent.DataString;
                    ClipData clipData = intent.ClipData;
                    // Multiple selection comes in ClipData, one URI per item.
                    if (clipData != null)
                    {
                        results = new Android.Net.Uri[clipData.ItemCount];
                        for (int i = 0; i < clipData.ItemCount; i++)
                        {
                            ClipData.Item item = clipData.GetItemAt(i);
                            results[i] = item.Uri;
                        }
                    }
                    // A data string replaces any ClipData array with one element. Example: three
                    // clip items and no data string give three URIs; with a data string, only that
                    // one URI remains.
                    if (dataString != null)
                        results = new Android.Net.Uri[] { Android.Net.Uri.Parse(dataString) };
                }
            }
            // Delivers the result and clears the field, so a later chooser starts clean.
            uploadMessageAboveL.OnReceiveValue(results);
            uploadMessageAboveL = null;
        }
        #endregion

        /// <summary>
        /// 重写WebClient
        /// </summary>
        private class CustWebViewClient : WebViewClient
        {
            /// <summary>
            /// Used to start external activities; OnCreate passes the same MainActivity as both
            /// context and activity.
            /// </summary>
            Context context;
            /// <summary>
            /// Target of the camera and microphone permission request.
            /// </summary>
            Activity activity;
            public CustWebViewClient(Android.Content.Context c, Activity a)
            {
                context = c;
                this.activity = a;
            }
            /// <summary>
            /// 重写URL加载
            /// </summary>
            /// <param name="view"></param>
            /// <param name="request"></param>
            /// <returns></returns>
            public override bool ShouldOverrideUrlLoading(WebView view, Com.Tencent.Smtt.Export.External.Interfaces.IWebResourceRequest request)
            {
                #region 此处应特殊处理某些URL
                // Substring tests on the whole URL, query included, so a match anywhere in the
                // string counts.
                if (request.Url.ToString().IndexOf("teltavik_ali_wappay.aspx") >= 0
                    || request.Url.ToString().IndexOf("tedb_buygoods_alipay.aspx") >= 0
                    || request.Url.ToString().IndexOf("browser.aspx") >= 0
                    || request.Url.ToString().IndexOf("index.htm") >= 0)
                {
                    // "http" may appear anywhere in the URL. Example: an https URL containing
                    // index.htm goes to an external viewer, while a jsbridge: URL with no "http"
                    // in it loads in this view.
                    if (request.Url.ToString().IndexOf("http") >= 0)
                    {
                        Intent intent = new Intent();
                        intent.SetAction("android.intent.action.VIEW");
                        // NewTask lets the view intent start from a non-activity context.
                        intent.SetFlags(ActivityFlags.NewTask | ActivityFlags.ResetTaskIfNeeded);
                        Android.Net.Uri uri = Android.Net.Uri.Parse(request.Url.ToString());  //要跳转的网址   
                        intent.SetData(uri);
                        context.StartActivity(intent);
                        return true;
                    }
                    else//jsbridge://
                    {
                        view.LoadUrl(request.Url.ToString());
                        return true;
                    }
                }
                else if (request.Url.ToString().IndexOf("apptest.aspx") >= 0
                    || request.Url.ToString().IndexOf("anchor.aspx") >= 0
                    )
                {
                    // Asks for camera and microphone under request code 1. The page loads at once
                    // without waiting for the user's answer, which arrives in
                    // OnRequestPermissionsResult.
                    AndroidX.Core.App.ActivityCompat.RequestPermissions(this.activity, new string[] { Manifest.Permission.Camera, Manifest.Permission.RecordAudio }, 1);
                    view.LoadUrl(request.Url.ToString());
                    return true;
                }
                else//凡是以http开头（http、https、httpp。。。）的地址均可
                {
                    // Every other URL loads in this same view; returning true tells the web view
                    // that the client handled the load.
                    view.LoadUrl(request.Url.ToString());
                    return true;
                }
                #endregion
            }
            /// <summary>
            /// Cancel aborts the load of the page that failed its certificate check, and secure pages
            /// load no insecure resources afterwards.
            /// </summary>
            public override void OnReceivedSslError(WebView view, Com.Tencent.Smtt.Export.External.Interfaces.ISslErrorHandler handler, Com.Tencent.Smtt.Export.External.Interfaces.ISslError error)
            {
                // Cancel runs before the version check, so the load is aborted on every API level.
                handler.Cancel();
                if (Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop)
                {
                    view.Settings.MixedContentMode = 1; //https页面不加载http资源
                }
            }
        }
        //
        // 摘要:
        //     重写WebChromeClient
        public class MyWebChromeClient : WebChromeClient
        {
            /// <summary>
            /// Starts the chooser, so the result comes back to this activity's OnActivityResult;
            /// MainActivity passes itself.
            /// </summary>
            Activity cActivity;

            public event MainActivity.MyWebViewTitleDelegate GetWebViewTitleDelegate;
            public event MainActivity.MyWebViewProgressChangedDelegate GetWebViewProgressChangedDelegate;




            public MyWebChromeClient(Activity c)
            {
                cActivity = c;
            }
            /// <summary>
            /// 获取网站标题
            /// </summary>
            /// <param name="view"></param>
            /// <param name="title"></param>
            public override void OnReceivedTitle(WebView view, string title)
            {
                base.OnReceivedTitle(view, title);
                // Throws if no handler is attached, so MainActivity subscribes before setting this
                // client.
                GetWebViewTitleDelegate(title);
            }
            /// <summary>
            /// 进度条变化时
            /// </summary>
            /// <param name="view"></param>
            /// <param name="newProgress"></param>
            public override void OnProgressChanged(WebView view, int newProgress)
            {
                base.OnProgressChanged(view, newProgress);
                // Same rule as the title event: a subscriber must be attached first.
                GetWebViewProgressChangedDelegate(newProgress);

            }

            /// <summary>
            /// 文件接收
            /// </summary>
            /// <param name="valueCallback"></param>
            public void OpenFileChooser(IValueCallback valueCallback)
            {
                // The overloads ignore acceptType and capture; each stores the single-URI callback
                // and opens the same chooser.
                MainActivity.uploadMessage = valueCallback;
                OpenImageChooserActivity();
            }
            /// <summary>
            /// 文件接收
            /// </summary>
            /// <param name="valueCallback"></param>
            /// <param name="acceptType"></param>
            public void OpenFileChooser(IValueCallback valueCallback, string acceptType)
            {
                MainActivity.uploadMessage = valueCallback;
                OpenImageChooserActivity();
            }
            /// <summary>
            /// 文件接收
            /// </summary>
            /// <param name="valueCallback"></param>
            /// <param name="acceptType"></param>
            /// <param name="capture"></param>
            public override void OpenFileChooser(IValueCallback valueCallback, string acceptType, string capture)
            {
                MainActivity.uploadMessage = valueCallback;
                OpenImageChooserActivity();
            }
            public override bool OnShowFileChooser(WebView webView, IValueCallback filePathCallback, FileChooserParams fileChooserParams)
            {
                // Returning true promises that the callback will be answered; OnActivityResult
                // does so on OK and on cancel.
                MainActivity.uploadMessageAboveL = filePathCallback;
                OpenImageChooserActivity();
                return true;
            }
            private void OpenImageChooserActivity()
            {
                Intent i = new Intent(Intent.ActionGetContent);
                i.AddCategory(Intent.CategoryOpenable);
                // Any MIME type is allowed, despite the chooser's title.
                i.SetType("*/*");
                // The result code must match FILE_CHOOSER_RESULT_CODE, or OnActivityResult ignores
                // the result and the callback stays pending.
                cActivity.StartActivityForResult(Intent.CreateChooser(i, "Image Chooser"), MainActivity.FILE_CHOOSER_RESULT_CODE);
            }

            //权限话
            public override void OnPermissionRequest(Com.Tencent.Smtt.Export.External.Interfaces.IPermissionRequest request)
            {
                Android.Net.Uri origin = request.GetOrigin();
                string portalHost = Android.Net.Uri.Parse(MainActivity.PortalUrl).Host;
                // Example: an https origin on the portal host gets every requested resource; the
                // same host over http, any other host, or a null origin is denied.
                if (origin != null
                    && string.Equals(origin.Scheme, "https", StringComparison.OrdinalIgnoreCase)
                    && string.Equals(origin.Host, portalHost, StringComparison.OrdinalIgnoreCase))
                {
                    request.Grant(request.GetResources());
                }
                else
                {
                    request.Deny();
                }

            }
        }
    }
}
