/*
 * Stores event handlers under string keys per event type, removes them by key, and returns all
 * handlers for a type.
 */
using System.Collections.Generic;

namespace Zalsatix.PDFFlow.Core.Events
{
	internal interface IEventHandlerContainer
	{
		void RegisterHandler<TEvent>(string key, IEventHandler<TEvent> handler) where TEvent: class;
		
		void UnregisterHandler<TEvent>(string key) where TEvent : class;
		
		IEnumerable<IEventHandler<T>> GetAll<T>() where T : class;
	}
}
