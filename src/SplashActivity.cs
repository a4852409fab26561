/*
 * Shows a launcher splash screen, then opens MainActivity: at once when config.showSplash is
 * false, three seconds after the first resume when it is true, or as soon as Back is pressed.
 * OnResume clears config.canStartWait before starting the timer task, so only one delayed launch
 * is queued.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace TELTAVIK
{
    [Activity(Label = "正品鉴", Theme = "@style/MyTheme.Splash", MainLauncher = true, NoHistory = true)]
    public class SplashActivity : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }
        protected override void OnResume()
        {
            base.OnResume();
            if (config.showSplash)
            {
                if (config.canStartWait) { 
                    // Cleared before the task starts so later resumes skip creating another
                    // delayed launch while the flag stays false.
                    config.canStartWait = false;
                    System.Threading.Tasks.Task t = new System.Threading.Tasks.Task(() =>
                    {
                        SimulateStartup();
                    });
                    
                    t.Start();
                }

            }
            else
            {
                // With the splash disabled, each resume opens the main screen without delay.
                this.StartActivity(new Intent(Application.Context, typeof(MainActivity)));
            }
        }
        /// <summary>
        /// Runs on a background task; after the three-second delay it starts the main screen from
        /// that thread, unless Back has opened it already.
        /// </summary>
        async void SimulateStartup()
        {
            await System.Threading.Tasks.Task.Delay(3000);
            if (config.showSplash) this.StartActivity(new Intent(Application.Context, typeof(MainActivity)));
        }

        public override bool OnKeyDown(Keycode keyCode, KeyEvent e)
        {
            // Back skips the wait and opens the main screen; returning true consumes the key.
            if (keyCode == Keycode.Back)
            {
                this.StartActivity(new Intent(Application.Context, typeof(MainActivity)));
                return true;
            }
            else return base.OnKeyDown(keyCode, e);

        }

    }
}
