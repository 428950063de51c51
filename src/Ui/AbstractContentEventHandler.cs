using System;
namespace PelveVia.Ui
{
	public delegate void CloseContentEventHandler(object sender, CloseContentEventArgs e);

	public class CloseContentEventArgs : EventArgs
	{
		public object Data;
		public CloseContentEventArgs(object data)
		{
			Data = data;
		}
	}
}
