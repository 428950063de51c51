/*
 * Carries the object passed to Close(object) to handlers of the Closed event.
 */
using System;
namespace PelveVia.Ui
{
	public class CloseContentEventArgs : EventArgs
	{
		public object Data;
		public CloseContentEventArgs(object data)
		{
			Data = data;
		}
	}
}
