/*
 * Defines a bus that publishes event objects either synchronously or as an awaitable task.
 */
using System.Threading.Tasks;

namespace Zalsatix.PDFFlow.Core.Events
{
	internal interface IEventBus
	{
		void Publish<T>(T eventData) where T : class;
		
		Task PublishAsync<T>(T eventData) where T : class;
	}
}
