using System;
using System.IO;
using Wellevia.ClientApp.Mac.Services;

namespace Wellevia.Hwid.MacOS
{
    /// <summary>
    /// The id of this installation on this machine: made once and kept in the app's folder, so
    /// the server sees the same device on every start.
    /// </summary>
    public class MacOSIDService
    {
        private static readonly object _syncRoot = new object();

        public string GetId()
        {
            var path = Path.Combine(EnvHelper.AppDataPath, "device-id");
            lock (_syncRoot)
            {
                if (File.Exists(path))
                {
                    var stored = File.ReadAllText(path).Trim();
                    if (stored.Length > 0)
                        return stored;
                }
                var id = Guid.NewGuid().ToString("N");
                Directory.CreateDirectory(EnvHelper.AppDataPath);
                File.WriteAllText(path, id);
                return id;
            }
        }
    }
}
