// Stand-in for MvvmCross (not served): a creatable type with the service types it is registered as.
using System;
using System.Collections.Generic;

namespace MvvmCross.IoC
{
    public class ServiceTypeAndImplementationTypePair
    {
        public ServiceTypeAndImplementationTypePair(List<Type> serviceTypes, Type implementationType)
        {
            ServiceTypes = serviceTypes;
            ImplementationType = implementationType;
        }

        public List<Type> ServiceTypes { get; }

        public Type ImplementationType { get; }
    }
}
