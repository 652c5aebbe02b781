/*
 * Holds an artist's profile as a plain data object. It takes Id and Name from BaseModel and adds
 * description, cover image, counts, a saved flag, a role, optional birth and death dates with
 * their parts values, a boolean switch and links to content strips. Each property reads and writes
 * its private field with no checks, so any value, null included, is stored and returned as given.
 * The fields are hidden from the debugger so only the properties show there. The accessors are
 * marked not to be inlined, so each read or write is a real method call.
 */
using Wellevia.Platform.Contracts.Content;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace Wellevia.Platform.Contracts
{
    public class ArtistModel : BaseModel
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _description;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private AssetModel _coverImage;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _followers;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private IList<ContentStripLinkModel> _contentStrips;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _role;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _totalNumberOfWorks;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool _isSaved;

        /// <summary>
        /// Nullable, so an artist with no known birth date carries null rather than
        /// DateTime.MinValue; the same holds for _dateOfDeath.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private DateTime? _dateOfBirth;

        /// <summary>
        /// _dateOfBirthParts sits beside _dateOfBirth, and nothing here ties them together; setting
        /// one never changes the other.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int? _dateOfBirthParts;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private DateTime? _dateOfDeath;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int? _dateOfDeathParts;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool _mclEnabled;

        public string Description { [MethodImpl(MethodImplOptions.NoInlining)] get => _description; [MethodImpl(MethodImplOptions.NoInlining)] set => _description = value; }

        public AssetModel CoverImage { [MethodImpl(MethodImplOptions.NoInlining)] get => _coverImage; [MethodImpl(MethodImplOptions.NoInlining)] set => _coverImage = value; }

        public int Followers { [MethodImpl(MethodImplOptions.NoInlining)] get => _followers; [MethodImpl(MethodImplOptions.NoInlining)] set => _followers = value; }

        /// <summary>
        /// ContentStrips returns the stored list itself, so a caller adding to it changes this
        /// model; it stays null until assigned.
        /// </summary>
        public IList<ContentStripLinkModel> ContentStrips { [MethodImpl(MethodImplOptions.NoInlining)] get => _contentStrips; [MethodImpl(MethodImplOptions.NoInlining)] set => _contentStrips = value; }

        public string Role { [MethodImpl(MethodImplOptions.NoInlining)] get => _role; [MethodImpl(MethodImplOptions.NoInlining)] set => _role = value; }

        public int TotalNumberOfWorks { [MethodImpl(MethodImplOptions.NoInlining)] get => _totalNumberOfWorks; [MethodImpl(MethodImplOptions.NoInlining)] set => _totalNumberOfWorks = value; }

        public bool IsSaved { [MethodImpl(MethodImplOptions.NoInlining)] get => _isSaved; [MethodImpl(MethodImplOptions.NoInlining)] set => _isSaved = value; }

        public DateTime? DateOfBirth { [MethodImpl(MethodImplOptions.NoInlining)] get => _dateOfBirth; [MethodImpl(MethodImplOptions.NoInlining)] set => _dateOfBirth = value; }

        public int? DateOfBirthParts { [MethodImpl(MethodImplOptions.NoInlining)] get => _dateOfBirthParts; [MethodImpl(MethodImplOptions.NoInlining)] set => _dateOfBirthParts = value; }

        public DateTime? DateOfDeath { [MethodImpl(MethodImplOptions.NoInlining)] get => _dateOfDeath; [MethodImpl(MethodImplOptions.NoInlining)] set => _dateOfDeath = value; }

        public int? DateOfDeathParts { [MethodImpl(MethodImplOptions.NoInlining)] get => _dateOfDeathParts; [MethodImpl(MethodImplOptions.NoInlining)] set => _dateOfDeathParts = value; }

        public bool MCLEnabled { [MethodImpl(MethodImplOptions.NoInlining)] get => _mclEnabled; [MethodImpl(MethodImplOptions.NoInlining)] set => _mclEnabled = value; }

    }
}
