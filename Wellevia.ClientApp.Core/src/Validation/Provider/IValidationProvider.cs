/*
 * Validation over a model: SetupValidation binds a model, and PerformValidation runs the rules and
 * returns message lists keyed by string, the same shape GetValidationMessages returns.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using Wellevia.ClientApp.Core.Validation.Messages;

namespace Wellevia.ClientApp.Core.Validation.Provider
{
    public interface IValidationProvider
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        void SetupValidation<TModel>(TModel model) where TModel : class;

        /// <summary>
        /// The property is given as a lambda such as () =&gt; Email, so the caller writes no string
        /// literal for it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        bool ContainErrors<T>(Expression<Func<T>> property);

        [MethodImpl(MethodImplOptions.NoInlining)]
        Dictionary<string, MessageList> PerformValidation();

        [MethodImpl(MethodImplOptions.NoInlining)]
        Dictionary<string, MessageList> GetValidationMessages();
    }
}
