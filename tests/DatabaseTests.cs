/*
 * Tests storing database settings, the settings dialog and logging errors to a database. They run
 * against an in-process TDS server built from server.xml, which xUnit shares across each test
 * class as a class fixture. Settings tests round-trip the values through XML files. Dialog tests
 * drive the form by control name and answer its message boxes through MessageBoxes. The logging
 * tests set static AbstractMainForm fields per test and read the inserted rows straight from the
 * server's model.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PelveVia.Ui;
using SqlServerStandIn;
using Xunit;

namespace PelveVia.Tests
{
	/// <summary>
	/// The SQL Server stand-in, in-process on a free loopback port, serving tests/server.xml.
	/// </summary>
	public sealed class SqlServerFixture : IDisposable
	{
		/// <summary>
		/// Tests read this model directly, for example the ErrorLog rows, to see what the server
		/// received.
		/// </summary>
		public readonly ServerModel Model = ServerModel.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "server.xml"));
		public readonly TdsServer Server;

		public SqlServerFixture()
		{
			// Port 0 lets the server take a free port, and Address reads the chosen one back. Log
			// is set to TextWriter.Null so the server writes nothing.
			Server = new TdsServer(Model, 0) { Log = TextWriter.Null };
			Server.Start();
		}

		public string Address
		{
			// "host,port" is the SqlClient data-source form for a server on an explicit TCP port.
			get { return "127.0.0.1," + Server.Port; }
		}

		public void Dispose()
		{
			Server.Dispose();
		}
	}

	public class DBSettingsTests : IClassFixture<SqlServerFixture>
	{
		private readonly SqlServerFixture sql;

		public DBSettingsTests(SqlServerFixture sql)
		{
			this.sql = sql;
		}

		[Fact]
		public void SavedSettingsAreEncryptedAndLoadBackWithTheSameKey()
		{
			// SaveSettings and LoadSettings without a path are expected to use this file. It is
			// deleted first so that an earlier run cannot supply the values.
			string file = Path.Combine(Application.StartupPath, "dbSettings.xml");
			File.Delete(file);
			DBSettings saved = new DBSettings("klucz") { Server = "serwer", Login = "login", Password = "hasło", Database = "baza" };
			saved.SaveSettings();
			// The plain server name must not appear in the file, which shows the values were
			// written encrypted.
			Assert.DoesNotContain("serwer", File.ReadAllText(file));

			DBSettings loaded = new DBSettings("klucz");
			loaded.LoadSettings();
			Assert.Equal(new[] { "serwer", "login", "hasło", "baza" }, new[] { loaded.Server, loaded.Login, loaded.Password, loaded.Database });
			File.Delete(file);
			// The folder named by a fresh GUID does not exist, so saving into it must fail.
			// ThrowsAny also accepts subclasses such as DirectoryNotFoundException.
			Assert.ThrowsAny<IOException>(() => saved.SaveSettings(Path.Combine(Application.StartupPath, Guid.NewGuid().ToString(), "dbSettings.xml")));
		}

		[Fact]
		public void PlainTextFileIsReadAsIsAndAutoInitializeIsRaisedAfterTheValues()
		{
			string file = Path.GetTempFileName();
			File.WriteAllText(file, "<NewDataSet><Table1><Server>s1</Server><Login>l1</Login><Pass>p1</Pass><Database>d1</Database>"
				+ "<PlainText>true</PlainText><AutoInitialize>true</AutoInitialize></Table1></NewDataSet>");
			// PlainText true makes the values be read as written. The file is given through
			// DefaultSettingsFile, so LoadSettings() with no argument reads it.
			DBSettings settings = new DBSettings("klucz") { DefaultSettingsFile = file };
			string seen = null;
			// The handler joins all four values when the event fires. "s1l1p1d1" therefore proves
			// the event is raised only after every value has been set.
			settings.AutoInitializeDetected += delegate { seen = settings.Server + settings.Login + settings.Password + settings.Database; };
			settings.LoadSettings();
			Assert.Equal("s1l1p1d1", seen);

			// A missing file leaves the values loaded before in place, so Server is still "s1".
			settings.LoadSettings(file + ".missing");
			Assert.Equal("s1", settings.Server);

			File.WriteAllText(file, "<NewDataSet><Table1><Server></Server><Login></Login><Pass></Pass><Database></Database></Table1></NewDataSet>");
			// Loading runs off the test thread with a 10-second limit. If LoadSettings never
			// returns, the assert fails instead of stalling the run.
			Assert.True(System.Threading.Tasks.Task.Run(() => settings.LoadSettings()).Wait(10000));
			Assert.Equal("", settings.Server);
			File.Delete(file);
		}

		[Fact]
		public void OpenConnectsToTheServerAndNeedsSettings()
		{
			// With nothing set, Open returns false rather than throwing.
			Assert.False(new DBSettings("klucz").Open());
			// These credentials and the database name are the ones the server model is expected to
			// accept.
			DBSettings settings = new DBSettings("klucz") { Server = sql.Address, Login = "tester", Password = "secret", Database = "TestDb" };
			Assert.True(settings.Open());
			Assert.Equal(System.Data.ConnectionState.Open, settings.Connection.State);
			settings.Connection.Close();
		}
	}

	public class DBSettingsFormTests : IClassFixture<SqlServerFixture>
	{
		/// <summary>
		/// The text of the item the form appends to the database list when AddEmptyDatabase is set.
		/// </summary>
		private const string NewDatabase = "<...nowa baza...>";
		private readonly SqlServerFixture sql;

		public DBSettingsFormTests(SqlServerFixture sql)
		{
			this.sql = sql;
		}

		/// <summary>
		/// Sets the fields by control name. Setting Text on a combo box enters free text, with no
		/// list item needed.
		/// </summary>
		private static void Fill(Form form, string server, string login, string password, string database)
		{
			Dialogs.Find<ComboBox>(form, "_uiServersComboBox").Text = server;
			Dialogs.Find<TextBox>(form, "_uiLoginTextBox").Text = login;
			Dialogs.Find<TextBox>(form, "_uiPasswordTextBox").Text = password;
			Dialogs.Find<ComboBox>(form, "_uiDatabasesComboBox").Text = database;
		}

		/// <summary>
		/// Client connections to the stand-in that are still open.
		/// </summary>
		private int OpenConnections()
		{
			// Counts established TCP connections whose remote port is the server's port. Only
			// client-side sockets match, since the server's own sockets have the client's port as
			// remote.
			return System.Net.NetworkInformation.IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpConnections()
				.Count(c => c.State == System.Net.NetworkInformation.TcpState.Established && c.RemoteEndPoint.Port == sql.Server.Port);
		}

		/// <summary>
		/// Shows the form without a modal loop, fills it and clicks the check button. The result
		/// message box is modal, and its nested loop runs the MessageBoxes timer that answers it.
		/// The connection count before and after must match, so the check leaves no connection
		/// open. Single fails unless exactly one box was shown.
		/// </summary>
		private string CheckConnection(string server, string login, string password, string database)
		{
			using (DBSettingsForm form = new DBSettingsForm(new DBSettings("klucz")))
			using (MessageBoxes boxes = new MessageBoxes())
			{
				form.Show();
				Fill(form, server, login, password, database);
				int open = OpenConnections();
				Dialogs.Find<Button>(form, "_uiCheckConnectionButton").PerformClick();
				Assert.Equal(open, OpenConnections());
				form.Close();
				return boxes.Texts.Single();
			}
		}

		[Fact]
		public void DialogLoadsItsFieldsFromTheSettings()
		{
			DBSettings settings = new DBSettings("klucz") { Server = "s", Login = "l", Password = "p", Database = "d" };
			using (DBSettingsForm form = new DBSettingsForm(settings))
			{
				form.Show();
				Assert.Equal(new[] { "s", "l", "p", "d" }, new[] { "_uiServersComboBox", "_uiLoginTextBox", "_uiPasswordTextBox", "_uiDatabasesComboBox" }
					.Select(name => Dialogs.Find<Control>(form, name).Text));
				form.Close();
			}
		}

		/// <summary>
		/// Each row pairs credentials and a database with the message expected for the server's
		/// answer. The server model is expected to refuse the wrong password, to lack NoSuchDb, and
		/// to deny access to Closed.
		/// </summary>
		[Theory]
		[InlineData("tester", "secret", "TestDb", "Test zakończony pomyślnie.")]
		[InlineData("tester", "wrong", "TestDb", "Podany login/hasło nie są autoryzowane przez serwer.")]
		[InlineData("tester", "secret", "NoSuchDb", "Podana baza danych nie istnieje na serwerze.")]
		[InlineData("tester", "secret", "Closed", "Podany użytkownik nie ma praw do wskazanej bazy.")]
		public void CheckConnectionReportsWhatTheServerAnswered(string login, string password, string database, string expected)
		{
			Assert.Equal(expected, CheckConnection(sql.Address, login, password, database));
		}

		[Theory]
		[InlineData("127.0.0.77")]
		[InlineData("127.0.0.77,14340")]
		public void CheckConnectionToAHostWithoutServerReportsNoDefaultInstance(string server)
		{
			// A loopback address on which nothing listens: the README's servers take 127.0.0.1 only.
			Assert.Equal("Uzyskano połączenie ze zdalnym komputerem jednak nie odnaleziono na nim domyślnej instancji SQL Servera.",
				CheckConnection(server, "tester", "secret", "TestDb"));
		}

		/// <summary>
		/// Only part of the message is checked, since the box may hold more than the missing-field
		/// line.
		/// </summary>
		[Theory]
		[InlineData("", "tester", "TestDb", "Brak podanego Serwera.")]
		[InlineData("srv", "", "TestDb", "Brak podanego Użytkownika.")]
		[InlineData("srv", "tester", "", "Brak podanej nazwy Bazy danych.")]
		public void CheckConnectionNeedsServerLoginAndDatabase(string server, string login, string database, string expected)
		{
			Assert.Contains(expected, CheckConnection(server, login, "secret", database));
		}

		/// <summary>
		/// Drops the database list down and chooses its new-database item; gives the items it
		/// listed and the text that was left.
		/// </summary>
		private string[] ChooseNewDatabase(AddDatabeseEventHandler handler, out string text)
		{
			// AddEmptyDatabase makes the form append the new-database item after the server's
			// databases.
			using (DBSettingsForm form = new DBSettingsForm(new DBSettings("klucz")) { AddEmptyDatabase = true })
			{
				if (handler != null)
				{
					form.AddDatabese += handler;
				}
				form.Show();
				Fill(form, sql.Address, "tester", "secret", "");
				ComboBox databases = Dialogs.Find<ComboBox>(form, "_uiDatabasesComboBox");
				// Dropping the list down makes the form fetch the databases. DoEvents handles
				// pending messages before the list is closed and read.
				databases.DroppedDown = true;
				Application.DoEvents();
				databases.DroppedDown = false;
				string[] listed = databases.Items.Cast<object>().Select(i => i.ToString()).ToArray();
				// The last item is the new-database item. With a handler that sets a name and
				// reports success, the text becomes that name. Without a handler the text ends up
				// "".
				databases.SelectedIndex = listed.Length - 1;
				text = databases.Text;
				form.Close();
				return listed;
			}
		}

		[Fact]
		public void DatabaseListComesFromTheServerAndItsNewItemAsksForAName()
		{
			string text;
			// "master", "TestDb" and "Closed" come from the server model, and the form's own item
			// follows them.
			Assert.Equal(new[] { "master", "TestDb", "Closed", NewDatabase },
				ChooseNewDatabase((sender, e) => { e.NewDataBaseName = "NowaBaza"; e.DatabaseAddedSuccessfully = true; }, out text));
			Assert.Equal("NowaBaza", text);
			ChooseNewDatabase(null, out text);
			Assert.Equal("", text);
		}

		[Fact]
		public void ServerListFailsUnderMonoWithItsOwnMessage()
		{
			// Dropping the server list down fails under Mono. The form shows its message once and
			// puts its placeholder text in the combo box.
			using (DBSettingsForm form = new DBSettingsForm(new DBSettings("klucz")))
			using (MessageBoxes boxes = new MessageBoxes())
			{
				form.Show();
				ComboBox servers = Dialogs.Find<ComboBox>(form, "_uiServersComboBox");
				servers.DroppedDown = true;
				servers.DroppedDown = false;
				Assert.Equal("Wystąpił problem podczas pobierania listy dostępnych serwerów", boxes.Texts.Single());
				Assert.Equal("<Brak dostępnych serwerów SQL>", servers.Text);
				form.Close();
			}
		}

		/// <summary>
		/// Shows the form modally, fills it for the server and clicks OK, then runs after on the
		/// same form. This lets a caller check whether the form stayed open and close it itself.
		/// </summary>
		private DialogResult ClickOk(DBSettings settings, string password, string database, Action<Form> after)
		{
			using (DBSettingsForm form = new DBSettingsForm(settings))
			{
				return Dialogs.ShowAndAct(form, f =>
				{
					Fill(f, sql.Address, "tester", password, database);
					Dialogs.Find<Button>(f, "_uiOkButton").PerformClick();
					after(f);
				});
			}
		}

		[Fact]
		public void OkOnAGoodConnectionSavesTheSettingsAndTellsTheApplicationWillClose()
		{
			// A temporary file keeps the save away from the default settings file, and is deleted
			// at the end.
			DBSettings settings = new DBSettings("klucz") { DefaultSettingsFile = Path.GetTempFileName() };
			using (MessageBoxes boxes = new MessageBoxes())
			{
				Assert.Equal(DialogResult.OK, ClickOk(settings, "secret", "TestDb", f => { }));
				// The only box shown is the notice that the application will close.
				Assert.Equal("Ustawienia bazy danych zostały zmienione.\nAplikacja zostanie zamknięta.", boxes.Texts.Single());
			}
			DBSettings loaded = new DBSettings("klucz") { DefaultSettingsFile = settings.DefaultSettingsFile };
			loaded.LoadSettings();
			Assert.Equal(new[] { sql.Address, "tester", "secret", "TestDb" }, new[] { loaded.Server, loaded.Login, loaded.Password, loaded.Database });
			File.Delete(settings.DefaultSettingsFile);
		}

		/// <summary>
		/// The three parts share one settings object and file, so each part sees what the one
		/// before it saved.
		/// </summary>
		[Fact]
		public void OkOnAFailedCheckAsksDatabaseNotExistOrTheUserBeforeSaving()
		{
			DBSettings settings = new DBSettings("klucz") { DefaultSettingsFile = Path.GetTempFileName() };
			// No answers the "save anyway?" question. The form stays open, is closed with Cancel,
			// and Database keeps its empty value.
			using (MessageBoxes boxes = new MessageBoxes(DialogResult.No))
			{
				Assert.Equal(DialogResult.Cancel, ClickOk(settings, "secret", "NoSuchDb", f =>
				{
					Assert.True(f.Visible);
					Dialogs.Find<Button>(f, "_uiCancelButton").PerformClick();
				}));
				Assert.StartsWith("Podana baza danych nie istnieje na serwerze. Czy chcesz zapisać", boxes.Texts.Single());
				Assert.Equal("", settings.Database);
			}
			using (MessageBoxes boxes = new MessageBoxes(DialogResult.Yes))
			{
				Assert.Equal(DialogResult.OK, ClickOk(settings, "wrong", "TestDb", f => { }));
				// Texts[0] is the question. The closing notice may follow it, which takes OK as
				// the default answer.
				Assert.StartsWith("Podany login/hasło nie są autoryzowane przez serwer.", boxes.Texts[0]);
				Assert.Equal("wrong", settings.Password);
			}
			// With the closing notice off and a DatabaseNotExist handler that sets Cancel to
			// false, the form saves without asking, so no box appears.
			using (DBSettingsForm form = new DBSettingsForm(settings) { ShowInfoAboutClosingApplication = false })
			using (MessageBoxes boxes = new MessageBoxes())
			{
				bool asked = false;
				form.DatabaseNotExist += (sender, e) => { asked = true; e.Cancel = false; };
				Assert.Equal(DialogResult.OK, Dialogs.ShowAndAct(form, f =>
				{
					Fill(f, sql.Address, "tester", "secret", "NoSuchDb");
					Dialogs.Find<Button>(f, "_uiOkButton").PerformClick();
				}));
				Assert.True(asked);
				Assert.Empty(boxes.Texts);
				Assert.Equal("NoSuchDb", settings.Database);
			}
			File.Delete(settings.DefaultSettingsFile);
		}

		[Fact]
		public void CancelClosesWithoutSaving()
		{
			// A GUID path that does not exist yet. After Cancel, both the file and the settings
			// object must stay untouched.
			DBSettings settings = new DBSettings("klucz") { DefaultSettingsFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml") };
			using (DBSettingsForm form = new DBSettingsForm(settings))
			{
				Assert.Equal(DialogResult.Cancel, Dialogs.ShowAndAct(form, f =>
				{
					Fill(f, sql.Address, "tester", "secret", "TestDb");
					Dialogs.Find<Button>(f, "_uiCancelButton").PerformClick();
				}));
			}
			Assert.Equal("", settings.Server);
			Assert.False(File.Exists(settings.DefaultSettingsFile));
		}
	}
}

namespace PelveVia.Tests
{
	public class LogErrorDataBaseTests : IClassFixture<SqlServerFixture>, IDisposable
	{
		private readonly SqlServerFixture sql;

		/// <summary>
		/// xUnit builds a new instance for each test, so these statics are set before every test
		/// and reset by Dispose after it.
		/// </summary>
		public LogErrorDataBaseTests(SqlServerFixture sql)
		{
			this.sql = sql;
			AbstractMainForm.ConnectionStringToLogDatabase = "data source=" + sql.Address + ";user id=tester;password=secret;initial catalog=TestDb";
			AbstractMainForm.LogDataBaseName = "ErrorLog";
			AbstractMainForm.BinaryDataLogField = "Data";
			AbstractMainForm.IDLogFieldName = "Id";
		}

		public void Dispose()
		{
			AbstractMainForm.ConnectionStringToLogDatabase = "";
			AbstractMainForm.LogDataBaseName = "";
			AbstractMainForm.BinaryDataLogField = "";
			AbstractMainForm.IDLogFieldName = null;
		}

		[Fact]
		public void ErrorRecordLandsAsANewRowWithANewGuid()
		{
			// The row count of the ErrorLog table in the model grows by one for each insert the
			// server receives.
			var rows = sql.Model.Find("TestDb").Find("ErrorLog").Rows;
			int before = rows.Count;
			AbstractMainForm.LogErrorDataBase(new InvalidOperationException("zewnętrzny", new ArgumentException("wewnętrzny")));
			Assert.Equal(before + 1, rows.Count);
			object[] row = rows.Last();
			// Column 0 must hold a non-empty Guid, and column 1 the XML error record with both
			// exception levels and an empty Dump.
			Assert.NotEqual(Guid.Empty, (Guid)row[0]);
			string record = (string)row[1];
			Assert.StartsWith("<Error><Data>", record);
			Assert.Contains("<Exception>System.InvalidOperationException: zewnętrzny", record);
			Assert.Contains("<InnerException>System.ArgumentException: wewnętrzny", record);
			Assert.EndsWith("<Dump /></Error>", record);
		}

		[Fact]
		public void AnExceptionOnTheUiThreadGoesToTheLogDatabaseWhenSoSet()
		{
			var rows = sql.Model.Find("TestDb").Find("ErrorLog").Rows;
			string marker = "do bazy " + Guid.NewGuid();
			// With the dialog off and database logging on, the marker must appear in exactly one
			// inserted row and not in Errors.log.
			UnhandledExceptions.ThrowOnUiThread(new InvalidOperationException(marker), form =>
			{
				form.ShowErrorMessageBoxex = false;
				form.LogErrorsToDataBase = true;
			});
			Assert.Equal(1, rows.Count(row => ((string)row[1]).Contains(marker)));
			Assert.DoesNotContain(marker, ErrorsLog.Read());
		}

		[Fact]
		public void AFailedInsertWritesBothExceptionsToErrorsLog()
		{
			// Pointing at a table the server lacks makes the insert fail. The server's error and
			// the original exception both end up in Errors.log.
			AbstractMainForm.LogDataBaseName = "NoSuchTable";
			string marker = "nie zapisany " + Guid.NewGuid();
			AbstractMainForm.LogErrorDataBase(new InvalidOperationException(marker));
			string log = ErrorsLog.Read();
			Assert.Contains("Invalid object name 'NoSuchTable'", log);
			Assert.Contains(marker, log);
		}
	}

	public static class ErrorsLog
	{
		public static string Read()
		{
			// Trace listeners are flushed first so that buffered output is in the file before it
			// is read.
			System.Diagnostics.Trace.Flush();
			string file = Path.Combine(Application.StartupPath, "Errors.log");
			if (!File.Exists(file))
			{
				// An absent file reads as "", so DoesNotContain checks pass before anything has
				// been logged.
				return "";
			}
			// FileShare.ReadWrite lets the file be opened while a writer still holds it open.
			using (FileStream stream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
			using (StreamReader reader = new StreamReader(stream))
			{
				return reader.ReadToEnd();
			}
		}
	}
}
