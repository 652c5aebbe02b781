// Stand-in for AppKit (macOS host, not available here): a pasteboard holding a string for each declared type.
using System.Collections.Generic;
using Foundation;

namespace AppKit
{
    public class NSPasteboard : NSObject
    {
        private readonly Dictionary<string, string> _strings = new Dictionary<string, string>();

        /// <summary>Clears the pasteboard and declares the types it will hold.</summary>
        public virtual nint DeclareTypes(string[] newTypes, NSObject newOwner)
        {
            _strings.Clear();
            foreach (var type in newTypes)
                _strings[type] = null;
            return _strings.Count;
        }

        public virtual bool SetStringForType(string str, string type)
        {
            if (!_strings.ContainsKey(type))
                return false;
            _strings[type] = str;
            return true;
        }

        public virtual string GetStringForType(string type) => _strings.TryGetValue(type, out var str) ? str : null;
    }
}
