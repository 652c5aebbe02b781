/*
 * Acts as the base for output models, carrying an ErrorCode that defaults to 0 and an ErrorText
 * that stays null until set.
 */
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

namespace Wellevia.Platform.Contracts
{
    public class OutputModel
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _errorCode;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _errorText;

        public int ErrorCode { [MethodImpl(MethodImplOptions.NoInlining)] get => _errorCode; [MethodImpl(MethodImplOptions.NoInlining)] set => _errorCode = value; }

        public string ErrorText { [MethodImpl(MethodImplOptions.NoInlining)] get => _errorText; [MethodImpl(MethodImplOptions.NoInlining)] set => _errorText = value; }
    }
}
