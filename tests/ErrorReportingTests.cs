/*
 * Tests the error-report dialog, its mail to an in-process SMTP server, the Errors.log record and
 * the handling of exceptions thrown on the UI thread. ErrorMessageBox.Show and the main form open
 * modal dialogs. Each test therefore creates Watchers before the call, and they act from inside
 * the dialog's message loop. The constructor points the static ErrorMessageBox settings at the
 * fixture's server before every test.
 */
using System;
using System.Data.SqlClient;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using netDumbster.smtp;
using PelveVia.ErrorHandling;
using PelveVia.Ui;
using Xunit;

namespace PelveVia.Tests
{
	/// <summary>
	/// An SMTP server on a free loopback port that keeps what it receives.
	/// </summary>
	public sealed class SmtpFixture : IDisposable
	{
		/// <summary>
		/// Start with no port takes a free one. The constructor reads it back from
		/// Configuration.Port.
		/// </summary>
		public readonly SimpleSmtpServer Server = SimpleSmtpServer.Start();

		public void Dispose()
		{
			Server.Stop();
		}
	}

	public class ErrorMessageBoxTests : IClassFixture<SmtpFixture>, IDisposable
	{
		private const string Sent = "Informacja o błędach została wysłana.";
		private const string NotSent = "Nie można wysłać wiadomości o problemie do producenta.";
		private readonly SimpleSmtpServer smtp;

		public ErrorMessageBoxTests(SmtpFixture fixture)
		{
			smtp = fixture.Server;
			// The server is shared by the class's tests, so received mail is cleared to make
			// counts start at zero.
			smtp.ClearReceivedEmail();
			ErrorMessageBox.SmtpServer = "127.0.0.1";
			ErrorMessageBox.SmtpPort = smtp.Configuration.Port;
			ErrorMessageBox.DestinationEmail = "bugs@test.example";
			ErrorMessageBox.Contact = null;
		}

		public void Dispose()
		{
			ErrorMessageBox.Contact = null;
		}

		/// <summary>
		/// Throwing and catching gives the exception a stack trace, which holds this method's name.
		/// </summary>
		private static Exception Thrown()
		{
			try
			{
				throw new InvalidOperationException("Coś poszło nie tak", new ArgumentException("Przyczyna"));
			}
			catch (Exception ex)
			{
				return ex;
			}
		}

		[Fact]
		public void DialogShowsTheProblemHidesDetailsUntilAskedAndNieWysylajSendsNothing()
		{
			// With the static Contact null, the dialog takes the contact saved in the config file.
			// Once Contact is set, it is used instead.
			new ErrorMessageConfig { Contact = "Jan Kowalski" }.SaveConfig();
			string contact = null;
			using (new Watcher(f => f is ErrorMessageBox, f =>
			{
				Assert.Equal("Tytuł", f.Text);
				Assert.Equal("Coś poszło nie tak", Dialogs.Find<TextBox>(f, "message").Text);
				Assert.Equal("Przekaż informacje o tym problemie firmie Velletec Software.", Dialogs.Find<Label>(f, "lbSendToTitle").Text);
				contact = Dialogs.Find<TextBox>(f, "uiTextContact").Text;
				GroupBox details = Dialogs.Find<GroupBox>(f, "uiGroupDetails");
				Button toggle = Dialogs.Find<Button>(f, "uiShowDetails");
				Assert.False(details.Visible);
				toggle.PerformClick();
				Assert.True(details.Visible);
				Assert.Equal("Szczegóły <<", toggle.Text);
				// The details text includes the stack trace, so it names the Thrown method.
				Assert.Contains("Thrown", Dialogs.Find<TextBox>(f, "uiDevMessage").Text);
				toggle.PerformClick();
				Assert.False(details.Visible);
				Assert.Equal("Szczegóły >>", toggle.Text);
				Dialogs.Find<Button>(f, "uiCancel").PerformClick();
			}))
			{
				ErrorMessageBox.Show("Tytuł", "informacja", Thrown());
			}
			Assert.Equal("Jan Kowalski", contact);

			ErrorMessageBox.Contact = "Anna Nowak";
			using (new Watcher(f => f is ErrorMessageBox, f =>
			{
				contact = Dialogs.Find<TextBox>(f, "uiTextContact").Text;
				Dialogs.Find<Button>(f, "uiCancel").PerformClick();
			}))
			{
				ErrorMessageBox.Show("Tytuł", Thrown());
			}
			Assert.Equal("Anna Nowak", contact);
			// Both dialogs ended with the cancel button, so no mail reached the server.
			Assert.Equal(0, smtp.ReceivedEmailCount);
		}

		[Fact]
		public void SendingMailsTheHtmlReportAndClosesBothDialogs()
		{
			bool reported = false;
			// This second Watcher confirms that the sending-result form appeared with the success
			// text. Both watchers' timers run inside the report dialog's loop.
			using (new Watcher(f => f.GetType().Name == "ErrorSending" && Dialogs.Find<Label>(f, "label1").Text == Sent, f => reported = true))
			using (new Watcher(f => f is ErrorMessageBox, f =>
			{
				Dialogs.Find<TextBox>(f, "uiCusMessage").Text = "Kliknąłem zapisz";
				Dialogs.Find<TextBox>(f, "uiTextContact").Text = "Jan Kowalski, 600 100 200";
				Dialogs.Find<Button>(f, "uiSend").PerformClick();
				// Sending already hid the report dialog by the time the click returns.
				Assert.False(f.Visible);
			}))
			{
				ErrorMessageBox.Show("Awaria", "dodatkowe dane", Thrown());
			}
			Assert.True(reported);
			// The typed contact is saved to the config file when the report is sent.
			Assert.Equal("Jan Kowalski, 600 100 200", ErrorMessageConfig.LoadConfig().Contact);
			SmtpMessage mail = smtp.ReceivedEmail.Single();
			Assert.Equal("bugs@test.example", mail.ToAddresses.Single().Address);
			Assert.Equal("[BUG " + Application.ProductName + "] - Awaria", mail.Subject);
			string body = mail.MessageParts[0].BodyData;
			foreach (string part in new[] { "Środowisko", "Informacje dodatkowe:</td><td class=\"c2\" width=\"100%\">dodatkowe dane",
				"Informacje o użytkowniku", "Kliknąłem zapisz", "System.InvalidOperationException", "Przyczyna", "Stack trace", "Nie został dołączony" })
			{
				Assert.Contains(part, body);
			}
		}

		[Fact]
		public void AContactThatCannotBeSavedDoesNotStopTheSending()
		{
			// A directory with the config file's name makes saving the contact fail. File.Delete
			// does nothing when the file is absent, and finally removes the directory.
			string config = System.IO.Path.Combine(Application.StartupPath, "ErrorMessageConfig.cnf");
			System.IO.File.Delete(config);
			System.IO.Directory.CreateDirectory(config);
			try
			{
				using (new Watcher(f => f is ErrorMessageBox, f =>
				{
					Dialogs.Find<TextBox>(f, "uiTextContact").Text = "Jan Kowalski";
					Dialogs.Find<Button>(f, "uiSend").PerformClick();
				}))
				{
					ErrorMessageBox.Show("Awaria", Thrown());
				}
				Assert.Equal(1, smtp.ReceivedEmailCount);
			}
			finally
			{
				System.IO.Directory.Delete(config);
			}
		}

		[Fact]
		public void AnUnreachableServerIsReportedAndTheReportStaysOpen()
		{
			// Binding port 0 and stopping at once yields a port on which nothing listens, so the
			// mail connection is refused.
			TcpListener closed = new TcpListener(IPAddress.Loopback, 0);
			closed.Start();
			ErrorMessageBox.SmtpPort = ((IPEndPoint)closed.LocalEndpoint).Port;
			closed.Stop();
			string details = null;
			bool stayedOpen = false;
			using (new Watcher(f => f.GetType().Name == "ErrorSending" && Dialogs.Find<Label>(f, "label1").Text == NotSent,
				f => details = Dialogs.Find<TextBox>(f, "uiExceptionDetails").Text))
			using (new Watcher(f => f is ErrorMessageBox, f =>
			{
				Dialogs.Find<Button>(f, "uiSend").PerformClick();
				// The report dialog is still visible after the failed send, then cancel closes it
				// so Show returns.
				stayedOpen = f.Visible;
				Dialogs.Find<Button>(f, "uiCancel").PerformClick();
			}))
			{
				ErrorMessageBox.Show("Awaria", Thrown());
			}
			Assert.Contains("SmtpException", details);
			Assert.True(stayedOpen);
		}
	}

	public class ErrorLogTests
	{
		[Fact]
		public void LogErrorAppendsTheErrorRecordToErrorsLog()
		{
			string marker = "zapisany " + Guid.NewGuid();
			AbstractMainForm.LogError(new InvalidOperationException(marker, new ArgumentException("wewnętrzny")));
			string log = ErrorsLog.Read();
			// Only the record after the last "<Error>" is checked, since the log keeps records
			// from earlier tests.
			string record = log.Substring(log.LastIndexOf("<Error>"));
			Assert.Contains("<Exception>System.InvalidOperationException: " + marker, record);
			Assert.Contains("<InnerException>System.ArgumentException: wewnętrzny", record);
			Assert.Contains("<Dump /></Error>", record);
		}
	}

	/// <summary>
	/// Throws on the UI thread of a shown main form connected to Application.ThreadException,
	/// and disconnects it again afterwards.
	/// </summary>
	public static class UnhandledExceptions
	{
		public static void ThrowOnUiThread(Exception exception, Action<AbstractMainForm> prepare)
		{
			// The flag is on only while this form is built, so only this form hooks
			// Application.ThreadException.
			AbstractMainForm.ConnectToThreadException = true;
			AbstractMainForm form = new AbstractMainForm();
			AbstractMainForm.ConnectToThreadException = false;
			// A delegate to the form's own handler compares equal to the one it added, which lets
			// finally unhook it.
			ThreadExceptionEventHandler handler = (ThreadExceptionEventHandler)Delegate.CreateDelegate(typeof(ThreadExceptionEventHandler), form, "Application_ThreadException");
			try
			{
				prepare(form);
				Dialogs.ShowAndAct(form, f =>
				{
					// Painting runs through the window procedure, whose exceptions Windows Forms
					// hands to Application.ThreadException.
					Control thrower = new Control { Bounds = new System.Drawing.Rectangle(0, 0, 8, 8) };
					thrower.Paint += delegate
					{
						// The control is removed before throwing, so the paint handler throws only
						// once.
						f.Controls.Remove(thrower);
						throw exception;
					};
					f.Controls.Add(thrower);
					thrower.BringToFront();
					System.Windows.Forms.Timer closer = new System.Windows.Forms.Timer { Interval = 100 };
					closer.Tick += delegate
					{
						// The main form closes only once the exception has been raised and no
						// error dialog remains, which ends ShowDialog.
						if (thrower.Parent == null && !Application.OpenForms.OfType<ErrorMessageBox>().Any())
						{
							closer.Dispose();
							f.Close();
						}
					};
					closer.Start();
				});
			}
			finally
			{
				Application.ThreadException -= handler;
				// The static defaults are restored, so a later test starts with the dialog on and
				// database logging off.
				AbstractMainForm.ShowErrorMessageBoxexStatic = true;
				AbstractMainForm.LogErrorsToDataBaseStatic = false;
				form.Dispose();
			}
		}

		public static int Count(string text, string part)
		{
			// Counts non-overlapping occurrences. For a text of 20 characters holding a
			// 5-character part twice, removal leaves 10, and (20 - 10) / 5 = 2.
			return (text.Length - text.Replace(part, "").Length) / part.Length;
		}
	}

	public class UnhandledExceptionTests
	{
		[Fact]
		public void AnExceptionOnTheUiThreadIsShownOnceInTheErrorDialog()
		{
			string marker = "nieobsłużony " + Guid.NewGuid();
			int shown = 0;
			using (new Watcher(f => f is ErrorMessageBox, f =>
			{
				shown++;
				Assert.Equal(marker, Dialogs.Find<TextBox>(f, "message").Text);
				Dialogs.Find<Button>(f, "uiCancel").PerformClick();
			}))
			{
				// The watcher cancels the dialog. It must be shown exactly once with the marker,
				// and nothing goes to Errors.log.
				UnhandledExceptions.ThrowOnUiThread(new InvalidOperationException(marker), form => form.ShowErrorMessageBoxex = true);
			}
			Assert.Equal(1, shown);
			Assert.DoesNotContain(marker, ErrorsLog.Read());
		}

		[Fact]
		public void WithoutTheDialogAnExceptionOnTheUiThreadIsLoggedOnce()
		{
			string marker = "nieobsłużony " + Guid.NewGuid();
			UnhandledExceptions.ThrowOnUiThread(new InvalidOperationException(marker), form => form.ShowErrorMessageBoxex = false);
			// Without the dialog, the exception is written to Errors.log exactly once.
			Assert.Equal(1, UnhandledExceptions.Count(ErrorsLog.Read(), marker));
		}

		private static SqlException BrokenConnection()
		{
			// Builds an SqlException through SqlClient's non-public members, holding one error
			// with the message "General network error". It relies on an eight-parameter SqlError
			// constructor and on CreateException(collection, version).
			Type errorType = typeof(SqlError);
			object errors = Activator.CreateInstance(typeof(SqlErrorCollection), true);
			object error = errorType.GetConstructors(BindingFlags.Instance | BindingFlags.NonPublic).First(c => c.GetParameters().Length == 8)
				.Invoke(new object[] { 11, (byte)0, (byte)20, "serwer", "General network error", "", 0, null });
			typeof(SqlErrorCollection).GetMethod("Add", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(errors, new[] { error });
			return (SqlException)typeof(SqlException).GetMethod("CreateException", BindingFlags.Static | BindingFlags.NonPublic, null,
				new[] { typeof(SqlErrorCollection), typeof(string) }, null).Invoke(null, new[] { errors, "15.0" });
		}

		[Fact]
		public void ABrokenConnectionAsksConnectionCorruptedWhichMaySwallowIt()
		{
			string marker = "połączenie " + Guid.NewGuid();
			int asked = 0;
			// The SqlException sits two levels down the inner-exception chain and is still found.
			// The handler sets Cancel, so nothing is logged.
			UnhandledExceptions.ThrowOnUiThread(new InvalidOperationException(marker, new Exception("pośredni", BrokenConnection())), form =>
			{
				form.ShowErrorMessageBoxex = false;
				form.ConnectionCorrupted += (sender, e) => { asked++; e.Cancel = true; };
			});
			Assert.Equal(1, asked);
			Assert.DoesNotContain(marker, ErrorsLog.Read());

			// This handler leaves Cancel unchanged, so the exception is still logged once and the
			// handler has run twice in all.
			UnhandledExceptions.ThrowOnUiThread(new InvalidOperationException(marker, BrokenConnection()), form =>
			{
				form.ShowErrorMessageBoxex = false;
				form.ConnectionCorrupted += (sender, e) => asked++;
			});
			Assert.Equal(2, asked);
			Assert.Equal(1, UnhandledExceptions.Count(ErrorsLog.Read(), marker));
		}
	}
}
