using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using Com.Tencent.Smtt.Sdk;
using TELTAVIK;
using Xunit;

public class PageTests
{
    /// <summary>
    /// Stands in for a page callback, so the test can inspect the object the app hands over rather
    /// than only a printed line.
    /// </summary>
    class Received : Java.Lang.Object, IValueCallback
    {
        public Java.Lang.Object Value;
        public void OnReceiveValue(Java.Lang.Object value) => Value = value;
    }

    [Fact]
    public void ProgressShowsTheBarUntilOneHundred()
    {
        ProgressBar bar = LaunchTests.Start().FindViewById<ProgressBar>(Resource.Id.myBrowserPBar);
        // Reaching 100 before 40 checks that a later, lower value shows the bar again with that
        // value.
        Host.Progress(100);
        Host.Progress(40);
        Assert.Equal((ViewStates.Visible, 40), (bar.Visibility, bar.Progress));
        Host.Progress(100);
        Assert.Equal(ViewStates.Gone, bar.Visibility);
    }

    [Fact]
    public void TitleIsKept()
    {
        LaunchTests.Start();
        Host.Title("Orders");
        Assert.Equal("Orders", MainActivity.currentPageTitle);
    }

    [Fact]
    public void LinksAreRoutedByName()
    {
        LaunchTests.Start();
        // The pay link is handed to another app as a VIEW intent. Because the client takes it, the
        // WebView never loads it and stays on index.asp.
        Host.Tap("https://portal.example/pay/teltavik_ali_wappay.aspx?id=7");
        Assert.Equal("handed to another app: android.intent.action.VIEW https://portal.example/pay/teltavik_ali_wappay.aspx?id=7 ResetTaskIfNeeded, NewTask", Host.Log.Last());
        Assert.Equal("https://portal.example/index.asp", Host.Web.Url);
        Host.Tap("jsbridge://index.htm");
        Assert.Equal("jsbridge://index.htm", Host.Web.Url);
        Host.Tap("https://portal.example/news.asp");
        Assert.Equal("https://portal.example/news.asp", Host.Web.Url);
        // This address is loaded and also makes the app ask Android for camera and microphone with
        // request code 1.
        Host.Tap("https://portal.example/apptest.aspx");
        Assert.Contains("permission dialog: android.permission.CAMERA, android.permission.RECORD_AUDIO (request 1)", Host.Log);
        Assert.Equal("https://portal.example/apptest.aspx", Host.Web.Url);
    }

    [Fact]
    public void PermissionAnswerReachesEssentials()
    {
        LaunchTests.Start();
        Host.Tap("https://portal.example/anchor.aspx");
        // Both permissions are granted only because both are declared in the manifest. The printed
        // line comes from Essentials' Platform, so the activity passes its result on.
        Host.Allow();
        Assert.Equal("Xamarin.Essentials: request 1: android.permission.CAMERA Granted, android.permission.RECORD_AUDIO Granted", Host.Log.Last());
    }

    [Fact]
    public void SslErrorCancelsTheLoad()
    {
        LaunchTests.Start();
        Host.Ssl();
        Assert.Equal("SSL error: load of https://portal.example/index.asp cancelled", Host.Log.Last());
        Assert.Equal(1, Host.Web.Settings.MixedContentMode);
    }

    [Fact]
    public void BackWalksTheHistoryThenClosesTheApp()
    {
        LaunchTests.Start();
        Host.Tap("https://portal.example/news.asp");
        // The first Back steps the WebView from news.asp to index.asp. With one entry left, the
        // second Back finishes the activity, and the empty stack makes Host print app closed.
        Host.Back();
        Assert.Equal("https://portal.example/index.asp", Host.Web.Url);
        Host.Back();
        Assert.Null(Host.Top);
        Assert.Equal("app closed", Host.Log.Last());
    }

    [Fact]
    public void UploadGivesThePageThePickedFiles()
    {
        LaunchTests.Start();
        Host.Upload();
        Assert.Contains("android.intent.action.GET_CONTENT */* android.intent.category.OPENABLE (request 10000)", Host.Log.Last());
        // One picked file arrives as the result's Data, yet the page receives a one-element array.
        Host.Pick("content://a/1");
        Assert.Equal("page receives: [content://a/1]", Host.Log.Last());
    }

    [Fact]
    public void UploadResultsEachReachThePageOnce()
    {
        LaunchTests.Start();
        Host.Upload();
        Host.Pick("content://a/1", "content://a/2");
        Assert.Equal("page receives: [content://a/1, content://a/2]", Host.Log.Last());

        Host.Upload();
        Intent both = new Intent { ClipData = new ClipData("files", new[] { "*/*" }, new ClipData.Item(Android.Net.Uri.Parse("content://a/1"))) };
        both.SetData(Android.Net.Uri.Parse("content://a/3"));
        Host.Deliver(Result.Ok, both);
        Assert.Equal("page receives: [content://a/3]", Host.Log.Last());

        Host.Upload();
        Host.Cancel();
        Assert.Equal(new[] { "page receives: null", "toast: 未选择任何文件..." }, Host.Log.TakeLast(2));
        // Host still holds the same chooser, so this second cancel reaches the activity again,
        // which shows a toast instead of calling the page twice.
        Host.Cancel();
        Assert.Equal("toast: 系统不支持！", Host.Log.Last());

        Received older = new Received();
        // This older callback receives the Uri itself, not an array.
        Host.Web.WebChromeClient.OpenFileChooser(older, "*/*", "");
        Host.Pick("content://a/4");
        Assert.Equal("content://a/4", Assert.IsType<Android.Net.Uri>(older.Value).ToString());
    }

    [Fact]
    public void PageGetsCameraOnlyOnThePortalOverHttps()
    {
        LaunchTests.Start();
        // The host is matched whatever its case, while plain http or another host is denied.
        Host.WebPermission("https://PORTAL.example", "android.webkit.resource.VIDEO_CAPTURE");
        Assert.Equal("page granted https://PORTAL.example: android.webkit.resource.VIDEO_CAPTURE", Host.Log.Last());
        Host.WebPermission("http://portal.example", "android.webkit.resource.VIDEO_CAPTURE");
        Assert.StartsWith("page denied", Host.Log.Last());
        Host.WebPermission("https://evil.example", "android.webkit.resource.AUDIO_CAPTURE");
        Assert.StartsWith("page denied", Host.Log.Last());
    }
}
