// Stand-in for Xamarin.Essentials' Platform (the served package has it only in its Android build)
// and for AndroidX.Core's ActivityCompat.
using Android.App;
using Android.Content.PM;
using Android.OS;

namespace Xamarin.Essentials
{
    public static class Platform
    {
        static Activity activity;

        public static void Init(Activity activity, Bundle bundle) => Platform.activity = activity;

        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) =>
            Host.Print($"Xamarin.Essentials: request {requestCode}: " + string.Join(", ", permissions.Zip(grantResults, (p, g) => p + " " + g)));
    }
}

namespace AndroidX.Core.App
{
    public static class ActivityCompat
    {
        public static void RequestPermissions(Activity activity, string[] permissions, int requestCode) =>
            Host.RequestPermissions(activity, permissions, requestCode);
    }
}
