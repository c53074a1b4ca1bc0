using System.Security.Cryptography;

namespace syvelin {
    public static partial class Utility {
        public static string GetMD5String(string text) {
            byte[] hash = MD5.HashData(Globals.encoding.GetBytes(text));
            return System.Convert.ToHexString(hash).ToLowerInvariant();
        }
    }
}
