/*
 * Holds the Together SDK version string in a public static field.
 */
namespace Together
{
    public class TGSDKVersion
    {
        public static string TGSDKVERSION = "1.8.3p3";
    }
}
