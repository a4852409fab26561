namespace TELTAVIK
{
    /// <summary>
    /// Static flags. Both are set from MainActivity.OnCreate.
    /// </summary>
    public class config
    {
        public static bool ggsatus = true;
        public static bool ztsatus = true;
    }

}
