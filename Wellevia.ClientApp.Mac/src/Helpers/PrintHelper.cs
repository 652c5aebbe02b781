using System.IO;

namespace Wellevia.ClientApp.Mac.Helpers
{
    /// <summary>
    /// The files a print is made from.
    /// </summary>
    public static class PrintHelper
    {
        /// <summary>
        /// The high-quality copy of the PDF at hqFilePath: the one already there, else a copy of
        /// the PDF put there. Without a place for the copy, the PDF itself.
        /// </summary>
        public static string ExtractFile(string pdfFilePath, string hqFilePath)
        {
            if (string.IsNullOrEmpty(hqFilePath))
                return pdfFilePath;

            if (!File.Exists(hqFilePath))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(hqFilePath)));
                File.Copy(pdfFilePath, hqFilePath);
            }

            return hqFilePath;
        }
    }
}
