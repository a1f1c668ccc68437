/*
 * Holds the shared string from which AesEncryption derives key and IV.
 */
using System.Xml.Serialization;

namespace LidgrenServer
{
    class APIKey
    {
        public static string Key = "YOUR_SECRET_KEY";
    }
}
