/*
 * Generic source of error-report attachments; the sequence it returns may be lazily enumerated.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Wellevia.ClientApp.Core.Infrastructure
{
    public interface IErrorAttachmentsProvider<T>
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        IEnumerable<T> GetAttachments();
    }
}
