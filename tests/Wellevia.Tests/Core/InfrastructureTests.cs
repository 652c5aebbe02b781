/*
 * Checks scoped registrations in CustomIoCContainer. Within the current scope, a scoped service
 * resolves to one instance that receives its singleton dependency. A newly created scope gives a
 * new instance. Disposing a scope disposes only the instances it created.
 */
using System;
using MvvmCross.IoC;
using Wellevia.ClientApp.Core.Infrastructure;
using Xunit;

namespace Wellevia.Tests.Core
{
    public class InfrastructureTests
    {
        private class Container : CustomIoCContainer
        {
            public Container() : base(new MvxIocOptions()) { }
        }

        public interface IClock { }

        private class Clock : IClock { }

        public interface ISession { }

        private class Session : ISession, IDisposable
        {
            public Session(IClock clock) => Clock = clock;

            public IClock Clock { get; }

            public bool IsDisposed { get; private set; }

            public void Dispose() => IsDisposed = true;
        }

        [Fact]
        public void ScopedServicesLiveOnePerScopeAndGoWithTheirScope()
        {
            var ioc = new Container();
            ioc.RegisterSingleton<IClock>(new Clock());
            ioc.RegisterScoped<ISession, Session>();

            var firstScope = ioc.CreateScope();
            var first = (Session)ioc.Resolve<ISession>();
            Assert.Same(first, ioc.Resolve<ISession>());
            Assert.Same(ioc.Resolve<IClock>(), first.Clock);

            // The test expects a new scope to become the one Resolve uses, while the first scope
            // stays undisposed until firstScope.Dispose is called below.
            ioc.CreateScope();
            var second = ioc.Resolve<ISession>();
            Assert.NotSame(first, second);
            firstScope.Dispose();
            Assert.True(first.IsDisposed);
            Assert.False(((Session)second).IsDisposed);
        }
    }
}
