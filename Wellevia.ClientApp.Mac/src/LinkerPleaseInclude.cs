/*
 * Contains code that touches NSTextView.Value, NSTextField.StringValue and
 * SQLiteEncryptedBlobCache.Scheduler. Together with Preserve(AllMembers = true), this keeps those
 * members from being stripped by the linker.
 */
using Akavache.Sqlite3;
using AppKit;
using Foundation;

namespace Wellevia.ClientApp.Mac
{
    [Preserve(AllMembers = true)]
    public class LinkerPleaseInclude
    {
        public void Include(NSTextView textView)
        {
            textView.Value = textView.Value;
        }

        public void Include(NSTextField textField)
        {
            textField.StringValue = textField.StringValue;
        }

        public void Include(SQLiteEncryptedBlobCache blobCache)
        {
            var scheduler = blobCache.Scheduler;
        }
    }
}
