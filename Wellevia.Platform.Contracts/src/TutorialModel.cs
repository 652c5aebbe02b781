/*
 * Describes one tutorial: the area it belongs to, its title, description and URL, active and
 * mandatory flags, a display order, the app version and platform it targets, and when its content
 * last changed. Values are stored exactly as set with no checks. Ordering, filtering on IsActive
 * and matching AppVersion are left to whoever reads the model.
 */
using Wellevia.Shared;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace Wellevia.Platform.Contracts
{
    public class TutorialModel
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _id;

        /// <summary>
        /// The area is held as a string rather than a TutorialAreaModel, so the two are linked only
        /// by matching text.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _tutorialAreaRef;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _title;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _description;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _url;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool _isActive;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool _isMandatory;

        /// <summary>
        /// DisplayOrder has no range check; unset it is 0, so tutorials never given an order all
        /// share 0 and their relative order is undefined here.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _displayOrder;

        /// <summary>
        /// AppVersion is free text, so comparing two versions as strings puts "10.0" before "9.0".
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _appVersion;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private TutorialPlatform _platform;

        /// <summary>
        /// A non-nullable DateTime, so an unset value reads as DateTime.MinValue; its Kind is not
        /// fixed by this class.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private System.DateTime _contentUpdatedDate;

        public string Id { [MethodImpl(MethodImplOptions.NoInlining)] get => _id; [MethodImpl(MethodImplOptions.NoInlining)] set => _id = value; }

        public string TutorialAreaRef { [MethodImpl(MethodImplOptions.NoInlining)] get => _tutorialAreaRef; [MethodImpl(MethodImplOptions.NoInlining)] set => _tutorialAreaRef = value; }

        public string Title { [MethodImpl(MethodImplOptions.NoInlining)] get => _title; [MethodImpl(MethodImplOptions.NoInlining)] set => _title = value; }

        public string Description { [MethodImpl(MethodImplOptions.NoInlining)] get => _description; [MethodImpl(MethodImplOptions.NoInlining)] set => _description = value; }

        public string Url { [MethodImpl(MethodImplOptions.NoInlining)] get => _url; [MethodImpl(MethodImplOptions.NoInlining)] set => _url = value; }

        public bool IsActive { [MethodImpl(MethodImplOptions.NoInlining)] get => _isActive; [MethodImpl(MethodImplOptions.NoInlining)] set => _isActive = value; }

        public bool IsMandatory { [MethodImpl(MethodImplOptions.NoInlining)] get => _isMandatory; [MethodImpl(MethodImplOptions.NoInlining)] set => _isMandatory = value; }

        public int DisplayOrder { [MethodImpl(MethodImplOptions.NoInlining)] get => _displayOrder; [MethodImpl(MethodImplOptions.NoInlining)] set => _displayOrder = value; }

        public string AppVersion { [MethodImpl(MethodImplOptions.NoInlining)] get => _appVersion; [MethodImpl(MethodImplOptions.NoInlining)] set => _appVersion = value; }

        public TutorialPlatform Platform { [MethodImpl(MethodImplOptions.NoInlining)] get => _platform; [MethodImpl(MethodImplOptions.NoInlining)] set => _platform = value; }

        public System.DateTime ContentUpdatedDate { [MethodImpl(MethodImplOptions.NoInlining)] get => _contentUpdatedDate; [MethodImpl(MethodImplOptions.NoInlining)] set => _contentUpdatedDate = value; }
    }
}
