/*
 * Shows a modal open panel limited to the given extensions and returns the single chosen file,
 * read fully into a memory stream, with its name and extension. A cancelled panel gives null
 * rather than a failed result.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using AppKit;
using FFImageLoading;
using Foundation;
using Wellevia.ClientApp.Core.Infrastructure;

namespace Wellevia.ClientApp.Mac.Infrastructure
{
    public class FilePicker : IFilePicker
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FilePicker()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<FilePickResult> Pick(params string[] fileType)
        {
            // Callers may pass ".pdf" or "pdf", but the panel wants "pdf", so every dot is
            // removed.
            string[] fileTypes = fileType.Select(x => x.Replace(".", "")).ToArray<string>();

            var dialog = NSOpenPanel.OpenPanel;
            dialog.CanChooseFiles = true;
            dialog.AllowedFileTypes = fileTypes;
            dialog.AllowsMultipleSelection = false;
            dialog.ResolvesAliases = true;
            dialog.CanChooseDirectories = false;
            // Blocks until the user closes the panel; 1 is the OK response.
            var result = dialog.RunModal();

            if (result == 1)
            {
                var pathToSelectedFile = dialog.Urls[0].Path;

                // The whole file is read into memory, so the returned stream holds no file handle.
                // FileType keeps its dot, so "score.pdf" gives ".pdf".
                byte[] raw = File.ReadAllBytes(pathToSelectedFile);
                return new FilePickResult { Succeeded = true, Values = new List<PickedFileModel> { new PickedFileModel { FileName = Path.GetFileName(pathToSelectedFile), FileType = Path.GetExtension(pathToSelectedFile), FileStream = new MemoryStream(raw) } } };
            }
            else
            {
                return null;
            }
        }
    }
}
