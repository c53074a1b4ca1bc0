/*
 * Small helpers: an MD5 hex digest of text encoded with Globals.encoding, thin wrappers over file
 * calls, and a self-inverse character rotation.
 */
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace syvelin {
    public static partial class Utility {
        public static string GetMD5String(string text) {
            return System.Convert.ToHexStringLower(MD5.HashData(Globals.encoding.GetBytes(text)));
        }

        public static bool FileExists(string strPath) {
            return File.Exists(strPath);
        }

        public static void FileDelete(string strPath) {
            File.Delete(strPath);
        }

        public static void FileMove(string strSource, string strDestination) {
            // The true argument lets the move overwrite an existing destination.
            File.Move(strSource, strDestination, true);
        }

        // ROT47 on printable ASCII: the same call encrypts and decrypts (account QR codes)
        public static string EncryptString(string strText) {
            StringBuilder result = new StringBuilder(strText.Length);
            foreach (char c in strText) {
                // Only the 94 characters from '!' to '~' rotate, by 47 places. '!' (33) becomes
                // 'P' (80), and 'P' goes back to '!' because 47 + 47 wraps to 0. Spaces and all
                // other characters are kept.
                result.Append(c >= '!' && c <= '~' ? (char) ('!' + (c - '!' + 47) % 94) : c);
            }
            return result.ToString();
        }
    }
}
