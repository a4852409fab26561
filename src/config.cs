/*
 * Holds two process-wide static flags, which MainActivity overwrites during startup.
 */
namespace TELTAVIK
{
    public class config
    {
        public static bool showSplash = true;
        public static bool canStartWait = true;
    }

}
