/*
 * Each test sets the static config flags, launches the app's assembly through Host, then checks
 * the activity on top, the printed log and the web view's state. Parallel runs are disabled
 * because every test shares that static config and the Host state.
 */
using System.Diagnostics;
using Android.App;
using TELTAVIK;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class LaunchTests
{
    /// <summary>Launches the app with the splash's quick path, as after the first main screen.</summary>
    public static MainActivity Start()
    {
        config.showSplash = false;
        Host.Launch(typeof(MainActivity).Assembly);
        return Assert.IsType<MainActivity>(Host.Top);
    }

    [Fact]
    public void SplashGivesWayToTheMainScreenAfterThreeSecondsThenGoesStraightOn()
    {
        config.showSplash = true;
        config.canStartWait = true;
        Stopwatch clock = Stopwatch.StartNew();
        Host.Launch(typeof(MainActivity).Assembly);
        Assert.IsType<SplashActivity>(Host.Top);
        while (!(Host.Top is MainActivity) && clock.ElapsedMilliseconds < 6000) Thread.Sleep(20);
        Assert.IsType<MainActivity>(Host.Top);
        // The lower bound of 2900 ms leaves some timer slack under the three-second delay named in
        // the test.
        Assert.InRange(clock.ElapsedMilliseconds, 2900, 6000);
        Assert.Equal(new[] { "start SplashActivity", "start MainActivity", "finish SplashActivity" }, Host.Log.Take(3));

        // With the flags unchanged, this second launch is expected to skip the splash and land on
        // the main screen.
        Host.Launch(typeof(MainActivity).Assembly);
        Assert.IsType<MainActivity>(Host.Top);
    }

    [Fact]
    public void BackOnTheSplashOpensTheMainScreenAtOnce()
    {
        config.showSplash = true;
        config.canStartWait = true;
        Host.Launch(typeof(MainActivity).Assembly);
        Assert.IsType<SplashActivity>(Host.Top);
        Host.Back();
        Assert.IsType<MainActivity>(Host.Top);
        Assert.Contains("finish SplashActivity", Host.Log);
        // Waiting past the splash delay checks that the splash's pending timer does not start a
        // second MainActivity after Back has already opened one.
        Thread.Sleep(3500);
        Assert.Single(Host.Log, "start MainActivity");
    }

    [Fact]
    public void MainScreenSetsUpX5ShowsTheVersionAndLoadsThePortal()
    {
        Start();
        Assert.Contains("X5 settings: use_speedy_classloader=True, use_dexloader_service=True", Host.Log);
        Assert.Contains("X5 listener: TbsListener", Host.Log);
        Assert.Contains("X5 InitX5Environment", Host.Log);
        Assert.Contains("toast: 当前版本:1.0", Host.Log);
        Assert.EndsWith("ZPJWebView/1.0", Host.Web.Settings.UserAgentString);
        Assert.True(Host.Web.Settings.JavaScriptEnabled && Host.Web.Settings.DomStorageEnabled);
        Assert.Equal("https://portal.example/index.asp", Host.Web.Url);
        Assert.IsType<MainActivity.MyWebChromeClient>(Host.Web.WebChromeClient);

        // After a second start, the log must still hold no X5 PreInit entry while
        // InitX5Environment is present.
        Start();
        Assert.DoesNotContain("X5 PreInit", Host.Log);
        Assert.Contains("X5 InitX5Environment", Host.Log);
    }
}
