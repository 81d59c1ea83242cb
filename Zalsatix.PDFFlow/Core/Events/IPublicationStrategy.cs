/*
 * Defines one way of publishing an event object synchronously.
 */
namespace Zalsatix.PDFFlow.Core.Events
{
	internal interface IPublicationStrategy
	{
		void Publish<T>(T eventData) where T : class;
	}
}
