using System;
using System.Runtime.CompilerServices;

namespace Wellevia.ClientApp.Core.Infrastructure
{
    /// <summary>
    ///   IIoCScope is a disposable object to call <see cref="Dispose"/> when done with created object.
    ///   Container will assign <see cref="Add"/> disposable items to be disposed when Dispose method is called.
    /// </summary>
    ///     /// <example>
    ///       Example:
    ///      <code>
    ///           using (var scope = CreateIocScope())
    ///           {
    ///             var singleton = Ioc.Instance.Resolve&lt;IScopedInterface&gt;();
    ///           
    ///             scope.Add(singleton);
    ///           }  
    ///      </code>
    ///   </example>
    public interface IIoCScope : IDisposable
    {
        /// <summary>
        /// Items added here are disposed together when the scope itself is disposed, so they must
        /// not outlive the scope.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void Add(object item);
    }
}
