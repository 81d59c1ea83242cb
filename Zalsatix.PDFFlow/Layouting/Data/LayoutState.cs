/*
 * Layout progress states. NotStartedYet is -1, so NotEnoughArea holds zero, the default value.
 */
using System;

namespace Zalsatix.PDFFlow.Layouting.Data
{
	internal enum LayoutState
	{
		NotStartedYet = -1,
		NotEnoughArea = 0,
		PendingForNewContext = 1,
		Completed = 2,
		Exception = 3
	}
}
