/*
 * Handles event objects of type T; contravariance lets a base-type handler serve derived events.
 */
namespace Zalsatix.PDFFlow.Core.Events
{
	internal interface IEventHandler<in T> where T : class
	{
		void Handle(T eventData);
	}
}
