/*
 * Reads entries from a .eden zip archive on disk. Each call opens the archive, reads one entry
 * fully and closes it again, so nothing stays open between calls. LoadProject returns project.json
 * as text decoded with Globals.encoding. LoadImage returns an image entry's raw bytes.
 */
using System.IO;
using System.IO.Compression;

namespace syvelin.Storage.Data {
    /// <summary>
    /// The downloaded house configuration, a .eden file: a zip archive holding
    /// project.json (the project) and images/RESOURCE (each image resource).
    /// </summary>
    public static class Eden {
        public static string LoadProject(string dbPath) {
            using (ZipArchive zip = ZipFile.OpenRead(dbPath)) {
                ZipArchiveEntry entry = zip.GetEntry("project.json");
                using (StreamReader reader = new StreamReader(entry.Open(), Globals.encoding)) {
                    return reader.ReadToEnd();
                }
            }
        }

        public static byte[] LoadImage(string dbPath, string resource, bool selected) {
            using (ZipArchive zip = ZipFile.OpenRead(dbPath)) {
                ZipArchiveEntry entry = zip.GetEntry("images/" + resource);
                // A missing image yields null rather than an exception.
                if (entry == null) {
                    return null;
                }
                using (Stream stream = entry.Open())
                using (MemoryStream data = new MemoryStream()) {
                    stream.CopyTo(data);
                    return data.ToArray();
                }
            }
        }
    }
}
