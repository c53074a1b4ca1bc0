/*
 * Process-wide constants and helpers: the library version, one shared UTF-8 encoder, the platform
 * path separator, Unity's persistent data directory, and packing of bytes and words into wider
 * integers.
 */
using System.IO;
using System.Text;
using UnityEngine;

namespace syvelin {
    public static class Globals {
        private static string          _S_VERSION  = "3.2.0";
        private static UTF8Encoding    _S_ENCODING = new UTF8Encoding();

        public static string           version {
            get {
                return _S_VERSION;
            }
        }

        public static UTF8Encoding     encoding {
            get {
                return _S_ENCODING;
            }
        }

        public static char             DirectorySeparatorChar {
            get {
                return Path.DirectorySeparatorChar;
            }
        }

        public static string           DirectoryUserData {
            get {
                return Application.persistentDataPath;
            }
        }

        public static ushort           MakeWord(byte l, byte h) {
            // l fills the low byte and h the high byte, so l = 0x34 and h = 0x12 give 0x1234.
            // MakeDWord does the same with words: 0x5678 and 0x1234 give 0x12345678.
            return (ushort) ((byte) (l & 0xFF) | (byte) (h & 0xFF) << 8);
        }

        public static uint             MakeDWord(ushort l, ushort h) {
            return (uint) ((ushort) (l & 0xFFFF) | (uint) ((ushort) (h & 0xFFFF) << 16));
        }
    }
}
