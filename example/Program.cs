using System;
using System.Collections.Specialized;
using System.Configuration;
using System.Drawing;
using System.Windows.Forms;
using PelveVia.ErrorHandling;
using PelveVia.Ui;

namespace PelveVia.Example
{
	/// <summary>
	/// The host's part: settings from App.config, a main form with two modules, and the dialogs.
	/// </summary>
	public static class Program
	{
		[STAThread]
		public static void Main()
		{
			// A missing text key gives null here without an error. Only the two parsed settings
			// below throw.
			NameValueCollection settings = ConfigurationManager.AppSettings;
			ErrorMessageBox.SmtpServer = settings["SmtpServer"];
			// int.Parse and bool.Parse throw before any form exists if SmtpPort or
			// LogErrorsToDataBase is missing or malformed, so the program does not start.
			ErrorMessageBox.SmtpPort = int.Parse(settings["SmtpPort"]);
			ErrorMessageBox.DestinationEmail = settings["DestinationEmail"];
			AbstractMainForm.LogErrorsToDataBaseStatic = bool.Parse(settings["LogErrorsToDataBase"]);
			AbstractMainForm.ConnectionStringToLogDatabase = settings["LogConnectionString"];
			AbstractMainForm.LogDataBaseName = settings["LogTable"];
			AbstractMainForm.BinaryDataLogField = settings["LogTextField"];
			AbstractMainForm.IDLogFieldName = settings["LogIdField"];
			DBSettings dbSettings = new DBSettings(settings["DBSettingsKey"]);
			dbSettings.LoadSettings();
			Application.Run(new ExampleMainForm(dbSettings));
		}
	}

	public class ExampleMainForm : AbstractMainForm
	{
		public ExampleMainForm(DBSettings dbSettings)
		{
			Text = "PelveVia - przykład";
			AddContent(typeof(StartContent).FullName, new ExampleStaticNavigator(), "Moduł A", SystemIcons.Information);
			AddContent(typeof(SecondContent).FullName, "Moduł B");
			AbstractContextNavigator = new ExampleContextNavigator();

			MenuStrip menu = new MenuStrip();
			ToolStripMenuItem tools = new ToolStripMenuItem("&Narzędzia");
			tools.DropDownItems.Add("&Baza danych...", null, delegate
			{
				// The dialog says the application closes when the settings changed; closing is the host's part.
				string before = dbSettings.ConnectionString;
				// Closing the main form ends Application.Run in Main. A cancelled dialog or an
				// unchanged connection string leaves the program open.
				if (new DBSettingsForm(dbSettings).ShowDialog(this) == DialogResult.OK && dbSettings.ConnectionString != before)
				{
					Close();
				}
			});
			tools.DropDownItems.Add("&Dostosuj...", null, delegate { new CustomizeCommandManagerDialog().ShowDialog(this); });
			tools.DropDownItems.Add("&Skróty...", null, delegate { new KeyboardCommandManagerDialog().ShowDialog(this); });
			tools.DropDownItems.Add("&Nowy pasek...", null, delegate { new NameToolBarForm().ShowDialog(this); });
			tools.DropDownItems.Add("&Zgłoś wyjątek", null, delegate { throw new InvalidOperationException("Wyjątek z menu przykładu."); });
			menu.Items.Add(tools);
			Controls.Add(menu);
			MainMenuStrip = menu;
			// Runs on Load, so only after both AddContent calls above.
			Load += delegate { ShowCurrentStartupPage(); };
		}
	}
}
