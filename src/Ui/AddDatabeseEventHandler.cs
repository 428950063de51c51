/*
 * Declares the handler signature for events carrying AddDatabaseEventArgs.
 */
namespace PelveVia.Ui
{
	public delegate void AddDatabeseEventHandler(object sender, AddDatabaseEventArgs e);
}
