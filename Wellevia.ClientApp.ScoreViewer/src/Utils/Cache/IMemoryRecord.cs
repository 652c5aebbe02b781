/*
 * A disposable entry that reports how many bytes it takes, with a typed variant that also exposes
 * the content it holds.
 */
using System;
using System.Runtime.CompilerServices;

namespace Wellevia.ClientApp.ScoreViewer.Utils.Cache
{
    public interface IMemoryRecord : IDisposable
    {
        long ByteCount { [MethodImpl(MethodImplOptions.NoInlining)] get; }
    }

    public interface IMemoryRecord<T> : IMemoryRecord
    {
        T Content { [MethodImpl(MethodImplOptions.NoInlining)] get; }
    }
}
