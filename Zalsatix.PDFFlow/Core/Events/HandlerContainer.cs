/*
 * Collects event handlers for an event type from two sources. One is the types in the given
 * assemblies that implement IEventHandler<T>, resolved through the service provider. The other is
 * the handler instances registered under a string key. GetAll merges both under one lock, with
 * assembly handlers first, and returns an array snapshot. The assembly scan for each handler
 * interface runs once and is cached in _types.
 */
using Zalsatix.PDFFlow.Core.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Zalsatix.PDFFlow.Core.Events
{
	internal sealed class HandlerContainer : IEventHandlerContainer
	{
		private readonly IServiceProvider _serviceProvider;
		private readonly Assembly[] _assemblies;
		private readonly object _lock = new object();
		/// <summary>
		/// Filled lazily by GetTypes, which is only called while _lock is held.
		/// </summary>
		private readonly IDictionary<Type, Type[]> _types;
		private readonly Dictionary<KeyValuePair<string, Type>, object> _subscribers
			= new Dictionary<KeyValuePair<string, Type>, object>();

		public HandlerContainer(IServiceProvider serviceProvider, params Assembly[] assemblies)
		{
			Precondition.NotNull(serviceProvider);
			Precondition.NotEmpty(assemblies);

			_serviceProvider = serviceProvider;
			_assemblies = assemblies;
			_types = new Dictionary<Type, Type[]>();
		}

		public void RegisterHandler<TEvent>(string key, IEventHandler<TEvent> handler) where TEvent : class
		{
			lock (_lock)
			{
				// Add throws ArgumentException if the key is already registered for TEvent; the
				// same key may be reused for a different event type.
				_subscribers.Add(new KeyValuePair<string, Type>(key, typeof(TEvent)), handler);
			}
		}

		public void UnregisterHandler<TEvent>(string key) where TEvent : class
		{
			lock (_lock)
			{
				// Removing a pair that was never registered does nothing.
				_subscribers.Remove(new KeyValuePair<string, Type>(key, typeof(TEvent)));
			}
		}

		public IEnumerable<IEventHandler<T>> GetAll<T>() where T : class
		{
			IEnumerable<IEventHandler<T>> handlers;
			lock (_lock)
			{
				// Types for which the provider returns null are dropped, so a scanned type the
				// provider can't supply adds no handler.
				var fromAssemblies = GetTypes(typeof(IEventHandler<T>))
					.Select(type => _serviceProvider.GetService(type))
					.Cast<IEventHandler<T>>()
					.Where(x => x != null);

				var fromDictionary = _subscribers
					.Where(x => x.Key.Value == typeof(T))
					.Select(x => x.Value as IEventHandler<T>);

				handlers = fromAssemblies
					.Concat(fromDictionary)
					.ToArray();
			}
			return handlers;
		}

		private IEnumerable<Type> GetTypes(Type type)
		{
			if (!_types.ContainsKey(type))
			{
				_types.Add(type, LoadFromAssemblies(type));
			}

			return _types[type];
		}

		private Type[] LoadFromAssemblies(Type handlerType)
		{
			return _assemblies
				.SelectMany(assembly => assembly.GetTypes(), (assembly, type) => type)
				.Where(type => type != handlerType && handlerType.IsAssignableFrom(type))
				.ToArray();
		}
	}
}
