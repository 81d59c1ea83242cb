/*
 * Keeps product images as files in the local application-data folder. Callers download the bytes
 * with DownloadImage, write them with SaveToDisk and load them later with GetFromDisk, which
 * returns null when no file of that name exists.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace RalriTix.Services
{
    /// <summary>
    /// Product images: downloaded once from the server and kept as files in local app data.
    /// </summary>
    public static class ImageService
    {
        static string Ruta(string fileName) =>
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), fileName);

        public static bool ValidateExistFile(string fileName) =>
            !string.IsNullOrWhiteSpace(fileName) && File.Exists(Ruta(fileName));

        public static async Task<byte[]> DownloadImage(string absoluteUrl)
        {
            using (var client = new HttpClient())
                return await client.GetByteArrayAsync(absoluteUrl);
        }

        public static void SaveToDisk(string fileName, byte[] data) => File.WriteAllBytes(Ruta(fileName), data);

        /// <summary>
        /// A null or blank name gives null without touching the disk.
        /// </summary>
        public static ImageSource GetFromDisk(string fileName) =>
            ValidateExistFile(fileName) ? ImageSource.FromFile(Ruta(fileName)) : null;
    }
}
