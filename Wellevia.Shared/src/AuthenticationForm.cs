/*
 * Describes one input field of an authentication form: a field name, the label shown for it, the
 * kind of input and whether it must be filled.
 */
using System.Diagnostics;

namespace Wellevia.Shared
{
    public class AuthenticationForm
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _inputName;
        public string InputName { get => _inputName; set => _inputName = value; }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _inputDisplayedName;
        public string InputDisplayedName { get => _inputDisplayedName; set => _inputDisplayedName = value; }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private InputType _inputType;
        public InputType InputType { get => _inputType; set => _inputType = value; }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool _isRequired;
        /// <summary>
        /// Defaults to false, so a field counts as optional unless this is set.
        /// </summary>
        public bool IsRequired { get => _isRequired; set => _isRequired = value; }
    }
}
