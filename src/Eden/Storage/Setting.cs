/*
 * Saves and reads back the MD5 string of a server's configuration, one small text file per server
 * serial. Both operations get the path from md5_path, which checks the serial first.
 */
using System.IO;

namespace syvelin.Storage.Data {
    // the MD5 of each server's configuration kept on this device: <serial>.md5 in the user data folder
    public static class Setting {
        public class LocalDbMb5 {
            public string              MD5    = string.Empty;
            public string              SERVER = string.Empty;
        }

        public static LocalDbMb5       LoadLocalDbMd5(string strServerSerial) {
            string _path = md5_path(strServerSerial);

            // No file means no known MD5, reported as null. Whitespace around the stored text is
            // trimmed when read.
            if (!File.Exists(_path)) {
                return null;
            }

            return new LocalDbMb5() {
                MD5    = File.ReadAllText(_path).Trim(),
                SERVER = strServerSerial
            };
        }

        public static void             SaveLocalDbMd5(LocalDbMb5 localDbMd5) {
            File.WriteAllText(md5_path(localDbMd5.SERVER), localDbMd5.MD5);
        }

        private static string          md5_path(string strServerSerial) {
            // The serial must be a bare file name. Null, empty, or any value with a directory part
            // throws: "../x" has the file name "x", which differs from the serial.
            if (string.IsNullOrEmpty(strServerSerial) || strServerSerial != Path.GetFileName(strServerSerial)) {
                throw new syvelinException(EError.Failed, "Invalid server serial: " + strServerSerial);
            }

            return Globals.DirectoryUserData + Globals.DirectorySeparatorChar + strServerSerial + ".md5";
        }
    }
}
