/*
 * Turns the SDK's pre-initialisation callbacks into .NET events: core-init completion raises
 * CoreInitFinished, and view-init forwards its boolean; each is skipped when unsubscribed.
 */
using Java.Lang;

namespace TELTAVIK
{
    public class PreInitCallback : Java.Lang.Object, Com.Tencent.Smtt.Sdk.QbSdk.IPreInitCallback
    {
        public event System.EventHandler CoreInitFinished;
        public event System.EventHandler<bool> ViewInitFinished;

        public void OnCoreInitFinished()
        {
            CoreInitFinished?.Invoke(this, null);
        }

        public void OnViewInitFinished(bool p0)
        {
            ViewInitFinished?.Invoke(this, p0);
        }
    }
}
