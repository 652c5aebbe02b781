/*
 * Binds the Objective-C runtime's message-send functions for managed code through P/Invoke. Each
 * method sends a selector to a native receiver handle, optionally with arguments, and returns the
 * native result. The same native symbol is declared several times, once for each combination of
 * argument and return types that callers need.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;

using Foundation;
using ObjCRuntime;

namespace ApiDefinition {
	internal class Messaging
	{
		internal static Assembly this_assembly;

		private const string LIBOBJC_DYLIB = "/usr/lib/libobjc.dylib";

		/// <summary>
		/// The native symbol has no fixed prototype, so every managed signature needs its own typed
		/// declaration for the marshaller.
		/// </summary>
		[DllImport (LIBOBJC_DYLIB, EntryPoint="objc_msgSend")]
				[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public extern static nint IntPtr_objc_msgSend(nint receiever, nint selector);
		/// <summary>
		/// For the Super variants, the first argument is a pointer to an objc_super structure
		/// rather than a plain object handle.
		/// </summary>
		[DllImport (LIBOBJC_DYLIB, EntryPoint="objc_msgSendSuper")]
				[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public extern static nint IntPtr_objc_msgSendSuper(nint receiever, nint selector);
		[DllImport (LIBOBJC_DYLIB, EntryPoint="objc_msgSend")]
				[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public extern static nint IntPtr_objc_msgSend_IntPtr(nint receiever, nint selector, nint arg1);
		[DllImport (LIBOBJC_DYLIB, EntryPoint="objc_msgSendSuper")]
				[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public extern static nint IntPtr_objc_msgSendSuper_IntPtr(nint receiever, nint selector, nint arg1);
		/// <summary>
		/// The CGRect argument is marshalled by value after the pointer argument.
		/// </summary>
		[DllImport (LIBOBJC_DYLIB, EntryPoint="objc_msgSend")]
				[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public extern static bool bool_objc_msgSend_IntPtr_CGRect(nint receiver, nint selector, nint arg1, CoreGraphics.CGRect arg2);
		[DllImport (LIBOBJC_DYLIB, EntryPoint="objc_msgSendSuper")]
				[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public extern static bool bool_objc_msgSendSuper_IntPtr_CGRect(nint receiver, nint selector, nint arg1, CoreGraphics.CGRect arg2);
	}
}
