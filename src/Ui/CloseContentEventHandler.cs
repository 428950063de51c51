/*
 * Declares the handler signature for events carrying CloseContentEventArgs.
 */
namespace PelveVia.Ui
{
	public delegate void CloseContentEventHandler(object sender, CloseContentEventArgs e);
}
