/*
 * Holds the shared key string that AesEncryption reads on every call.
 */
namespace LidgrenServer
{
    public class APIKey
    {
        public static string Key = "YOUR_SECRET_KEY";
    }
}
