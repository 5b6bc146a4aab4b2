/*
 * Process-wide static settings shared by every page and test; UID starts as ten question marks,
 * the other strings as empty and RegMode as zero.
 */
namespace WaterVision
{
    public static class Settings
    {
        public static string UID { get; set; } = "??????????";
        public static string Email { get; set; } = "";
        public static int RegMode { get; set; }
        public static string UID1 { get; set; } = "";
        public static string UID2 { get; set; } = "";
        public static string SubHost { get; set; } = "";
    }
}
