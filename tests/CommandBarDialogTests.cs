/*
 * Tests three command-bar dialogs. Each one is shown modally through Dialogs.ShowAndAct, whose
 * callback runs once the form is visible. The callback checks the Polish captions, then clicks a
 * button to end the dialog. The returned DialogResult and the form's state afterwards are then
 * asserted.
 */
using System.Windows.Forms;
using PelveVia.Ui;
using Xunit;

namespace PelveVia.Tests
{
	public class CommandBarDialogTests
	{
		[Fact]
		public void NameToolBarFormReturnsTheTypedNameOnOkAndCancelsOnAnuluj()
		{
			using (NameToolBarForm form = new NameToolBarForm())
			{
				DialogResult result = Dialogs.ShowAndAct(form, f =>
				{
					Assert.Equal("Nowy pasek", f.Text);
					Assert.Equal("&Nazwa paska:", Dialogs.Find<Label>(f, "label1").Text);
					Dialogs.Find<TextBox>(f, "txtName").Text = "Mój pasek";
					// PerformClick on OK ends the modal loop, so ShowDialog returns OK and
					// ShowAndAct passes that result back.
					Dialogs.Find<Button>(f, "btnOK").PerformClick();
				});
				Assert.Equal(DialogResult.OK, result);
				Assert.Equal("Mój pasek", form.CommandBarName);

				// The same instance is shown a second time. A form closed after ShowDialog is only
				// hidden, not disposed, so it can be reused until the using block ends.
				result = Dialogs.ShowAndAct(form, f =>
				{
					Button cancel = Dialogs.Find<Button>(f, "btnCancel");
					Assert.Equal("Anuluj", cancel.Text);
					cancel.PerformClick();
				});
				Assert.Equal(DialogResult.Cancel, result);
			}
		}

		[Fact]
		public void CustomizeDialogShowsPolishTabsAndClosesOnZamknij()
		{
			using (CustomizeCommandManagerDialog form = new CustomizeCommandManagerDialog())
			{
				DialogResult result = Dialogs.ShowAndAct(form, f =>
				{
					Assert.Equal("Dostosowanie", f.Text);
					Assert.Equal("Paski &narzędzi", Dialogs.Find<TabPage>(f, "jtpToolbars").Text);
					Assert.Equal("&Polecenia", Dialogs.Find<TabPage>(f, "jtpCommands").Text);
					Assert.Equal("&Skróty...", Dialogs.Find<Button>(f, "btnKeyboard").Text);
					// The item collection is copied into an array so that Assert.Equal compares
					// the items one by one, in this order.
					Assert.Equal(new object[] { "Domyślne systemu", "Losowa", "Rozwiń", "Slajd", "Zanikaj", "Brak" },
						new System.Collections.ArrayList(Dialogs.Find<ComboBox>(f, "jcboAnimation").Items).ToArray());
					Button close = Dialogs.Find<Button>(f, "btnClose");
					Assert.Equal("&Zamknij", close.Text);
					close.PerformClick();
				});
				// The close button ends the dialog with Cancel, not OK.
				Assert.Equal(DialogResult.Cancel, result);
				// After ShowDialog returns, the form is hidden but still alive, so Visible can be
				// read without touching a disposed object.
				Assert.False(form.Visible);
			}
		}

		[Fact]
		public void KeyboardDialogShowsPolishLabelsAndClosesOnZamknij()
		{
			using (KeyboardCommandManagerDialog form = new KeyboardCommandManagerDialog())
			{
				DialogResult result = Dialogs.ShowAndAct(form, f =>
				{
					Assert.Equal("Dostosuj skróty", f.Text);
					Assert.Equal("&Przypisz", Dialogs.Find<Button>(f, "btnAssign").Text);
					Assert.Equal("Opis", Dialogs.Find<GroupBox>(f, "grpDescription").Text);
					Assert.Equal("Wybierz nowy skrót:", Dialogs.Find<Label>(f, "lblNewShortcut").Text);
					Button close = Dialogs.Find<Button>(f, "btnClose");
					Assert.Equal("Zamknij", close.Text);
					close.PerformClick();
				});
				Assert.Equal(DialogResult.Cancel, result);
				Assert.False(form.Visible);
			}
		}
	}
}
