using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Threading.Tasks;

namespace Liberation.Diagnostics.Internal
{
    /// <summary>
    /// A zip archive created at the given path (an existing file is replaced); disposing writes it out.
    /// </summary>
    internal sealed class FileArchive : IDisposable
    {
        private readonly ZipArchive _archive;

        public FileArchive(string path)
        {
            _archive = ZipFile.Open(path, ZipArchiveMode.Create);
        }

        /// <summary>
        /// Each file goes in under its own name; a missing file is left out. Files still open in
        /// another process (live logs) are read with sharing allowed.
        /// </summary>
        public async Task AddFiles(IEnumerable<string> files)
        {
            foreach (var file in files)
            {
                if (!File.Exists(file))
                {
                    continue;
                }
                using var source = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete);
                using var target = _archive.CreateEntry(Path.GetFileName(file)).Open();
                await source.CopyToAsync(target);
            }
        }

        public async Task AddTextFile(string name, string text)
        {
            using var writer = new StreamWriter(_archive.CreateEntry(name).Open());
            await writer.WriteAsync(text);
        }

        public void Dispose() => _archive.Dispose();
    }
}
