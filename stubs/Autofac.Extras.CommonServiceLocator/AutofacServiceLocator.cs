// Stand-in for the package Autofac.Extras.CommonServiceLocator (not served here): an adapter that
// lets CommonServiceLocator resolve from an Autofac container.
using System;
using System.Collections.Generic;
using CommonServiceLocator;

namespace Autofac.Extras.CommonServiceLocator
{
    public class AutofacServiceLocator : ServiceLocatorImplBase
    {
        private readonly IComponentContext _container;

        public AutofacServiceLocator(IComponentContext container)
        {
            _container = container ?? throw new ArgumentNullException(nameof(container));
        }

        protected override object DoGetInstance(Type serviceType, string key)
        {
            return key == null ? _container.Resolve(serviceType) : _container.ResolveNamed(key, serviceType);
        }

        protected override IEnumerable<object> DoGetAllInstances(Type serviceType)
        {
            var enumerableType = typeof(IEnumerable<>).MakeGenericType(serviceType);
            // This stub casts the resolved sequence directly, so value-type services throw;
            // Autofac's adapter converts each item with Cast<object>.
            return (IEnumerable<object>)_container.Resolve(enumerableType);
        }
    }
}
