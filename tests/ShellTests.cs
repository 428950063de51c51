/*
 * Tests of the main form shell, driven through a Shell fixture that builds modules A and B on a
 * shown form. The small content and navigator classes give each module a start page, a caption and
 * a navigator whose top panel caption the tests read back. Each test builds a fresh Shell and
 * disposes it, then drives the form through its public calls or through simulated tab clicks. It
 * then asserts tab counts, the current content, event counts and panel sizes. The form is real and
 * shown, so the checks depend on Windows Forms and Janus layout.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Janus.Windows.UI;
using Janus.Windows.UI.Dock;
using PelveVia.Ui;
using Xunit;

namespace PelveVia.Tests
{
	/// <summary>
	/// Start page of module A; the form finds its navigator by the full type name set here, so
	/// NavigatorA's top panel caption "Filtry A" is what NavigatorShown returns once this page is
	/// shown.
	/// </summary>
	public class StartA : AbstractContent
	{
		public StartA()
		{
			Caption = "A";
			NavigatorClass = typeof(NavigatorA).FullName;
		}
	}

	/// <summary>
	/// Start page of module B; its caption "Start B" differs from the module name "B", so tests
	/// cannot confuse the content tab with the module tab.
	/// </summary>
	public class StartB : AbstractContent
	{
		public StartB()
		{
			Caption = "Start B";
			NavigatorClass = typeof(NavigatorB).FullName;
		}
	}

	/// <summary>
	/// Content opened from a parent; the tests show it opens in the parent's tab rather than a new
	/// one, with the parent collapsed above it.
	/// </summary>
	public class Child : AbstractContent
	{
		public Child(AbstractContent parent) : base(parent)
		{
			Caption = "B";
		}
	}

	/// <summary>
	/// Navigator whose top panel caption identifies module A in the assertions.
	/// </summary>
	public class NavigatorA : AbstractNavigator
	{
		public NavigatorA()
		{
			TopPanelCaption = "Filtry A";
		}
	}

	public class NavigatorB : AbstractNavigator
	{
		public NavigatorB()
		{
			TopPanelCaption = "Filtry B";
		}
	}

	/// <summary>
	/// A shown main form with module A (a static navigator, StartA) and module B (StartB).
	/// </summary>
	public sealed class Shell : IDisposable
	{
		public readonly AbstractMainForm Form = new AbstractMainForm();
		public readonly AbstractStaticNavigator StaticA = new AbstractStaticNavigator { Caption = "Nawigator A" };
		public readonly Icon IconA = SystemIcons.Information;

		/// <summary>
		/// The before callback runs ahead of both AddContent calls, so anything it adds, such as
		/// module C in the first test, comes first in the module order.
		/// </summary>
		public Shell(Action<AbstractMainForm> before = null)
		{
			before?.Invoke(Form);
			// Module A gets a static navigator and an icon; module B gets neither, so only A can
			// be checked for static navigator wiring.
			Form.AddContent(typeof(StartA).FullName, StaticA, "A", IconA);
			Form.AddContent(typeof(StartB).FullName, "B");
			Form.Show();
		}

		public OutlookNavigator A
		{
			get { return Form.OutlookNavigator["A"]; }
		}

		public OutlookNavigator B
		{
			get { return Form.OutlookNavigator["B"]; }
		}

		/// <summary>
		/// The caption of the top panel of the navigator shown under a module's static navigator.
		/// </summary>
		public static string NavigatorShown(OutlookNavigator module)
		{
			// The module's navigator sits in its last panel as a group whose first panel carries
			// the top panel caption; with no group there, null is returned. For example, after
			// StartA is shown this yields "Filtry A".
			UIPanelBase last = module.Panels[module.Panels.Count - 1];
			return last is UIPanelGroup ? ((UIPanelGroup)last).Panels[0].Text : null;
		}

		/// <summary>
		/// Clicks the tab of a panel as the mouse does: MouseDown, then MouseUp.
		/// </summary>
		public static void ClickTab(UIPanelGroup group, UIPanelBase panel)
		{
			// Tabs is reached by reflection because it is not public; it pairs each panel of the
			// group with the rectangle of its tab.
			var tabs = (IEnumerable<KeyValuePair<UIPanelBase, Rectangle>>)typeof(UIPanelGroup).GetMethod("Tabs", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(group, null);
			// Single throws if the panel has no tab in this group, which fails the test instead of
			// clicking at a wrong place.
			Rectangle tab = tabs.Single(t => t.Key == panel).Value;
			// The point lies 3 pixels in from the tab's top left corner, inside the tab.
			MouseEventArgs e = new MouseEventArgs(MouseButtons.Left, 1, tab.Left + 3, tab.Top + 3, 0);
			// MouseDown must come before MouseUp, as a real click does, for the group to treat it
			// as a tab selection.
			foreach (string handler in new[] { "OnMouseDown", "OnMouseUp" })
			{
				typeof(Control).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(group, new object[] { e });
			}
		}

		public void Dispose()
		{
			Form.Dispose();
		}
	}

	public class ShellTests
	{
		[Fact]
		public void ModulesAreTabsWithTheirStaticNavigatorAndAreFoundByName()
		{
			using (Shell shell = new Shell(form => form.AddContent("PelveVia.Tests.NoSuchContent", "C")))
			{
				AbstractMainForm form = shell.Form;
				// Three module tabs: C from the callback, then A and B. C is first, so
				// OutlookNavigator[0] is C, whose content type does not exist, giving null on the
				// next lines.
				Assert.Equal(3, form.NaviPanel.Panels.Count);
				Assert.Equal(typeof(StartA), form.GetStartupClassType(shell.A));
				Assert.Same(shell.IconA, shell.A.Icon);
				Assert.Null(form.GetStartupClassType(form.OutlookNavigator[0]));
				Assert.Null(form.OutlookNavigator["C"]);

				Assert.Same(shell.A, shell.StaticA.OutlookNavigator);
				UIPanel staticPanel = (UIPanel)shell.A.Panels[0];
				Assert.Equal("Nawigator A", staticPanel.Text);
				Assert.Equal(InheritableBoolean.False, staticPanel.CaptionVisible);
				// Changing the static navigator after it was added must reach its existing panel,
				// not only set a property.
				shell.StaticA.Caption = "Zmieniony";
				shell.StaticA.CaptionVisible = true;
				Assert.Equal("Zmieniony", staticPanel.Text);
				Assert.Equal(InheritableBoolean.True, staticPanel.CaptionVisible);

				Assert.True(form.SelectOutlookNavigator("B"));
				Assert.Same(shell.B, form.SelectedOutlookNavigator);
				Assert.False(form.SelectOutlookNavigator("X"));
			}
		}

		[Fact]
		public void SelectingAModuleOpensItsStartPageOnceWithItsNavigator()
		{
			using (Shell shell = new Shell())
			{
				AbstractMainForm form = shell.Form;
				int contentChanges = 0, navigatorChanges = 0;
				form.CurrentContentChanged += delegate { contentChanges++; };
				form.CurrentStaticNavigatorChanged += delegate { navigatorChanges++; };

				// Showing the start page raises CurrentContentChanged once but not
				// CurrentStaticNavigatorChanged, which stays 0 until a module switch.
				form.ShowCurrentStartupPage();
				Assert.IsType<StartA>(form.CurrentContent);
				Assert.Equal("Filtry A", Shell.NavigatorShown(shell.A));
				Assert.Equal(1, contentChanges);

				Assert.True(form.SelectOutlookNavigator("B"));
				Assert.Equal(2, form.ContentPanel.Panels.Count);
				Assert.IsType<StartB>(form.CurrentContent);
				Assert.Equal("Filtry B", Shell.NavigatorShown(shell.B));
				Assert.Equal(2, contentChanges);
				Assert.Equal(1, navigatorChanges);

				// Going back to A by a click reuses A's existing content tab, so the count stays
				// 2; showing the start page again adds no third tab but still raises the content
				// event, making 3.
				Shell.ClickTab(form.NaviPanel, shell.A);
				Assert.Same(shell.A, form.SelectedOutlookNavigator);
				Assert.Equal(2, form.ContentPanel.Panels.Count);
				Assert.Same(form.ContentPanel.Panels[0], form.ContentPanel.SelectedPanel);
				Assert.IsType<StartA>(form.CurrentContent);
				form.ShowCurrentStartupPage();
				Assert.Equal(2, form.ContentPanel.Panels.Count);
				Assert.Equal(3, contentChanges);
				Assert.Equal(2, navigatorChanges);
			}
		}

		[Fact]
		public void AChildOpensInTheSameTabOverItsCollapsedParentAndClosesBackWithData()
		{
			using (Shell shell = new Shell())
			{
				AbstractMainForm form = shell.Form;
				form.ShowCurrentStartupPage();
				AbstractContent start = form.CurrentContent;
				Child child = new Child(start);
				child.Show();
				Assert.Single(form.ContentPanel.Panels.Cast<object>());
				Assert.Same(child, form.CurrentContent);
				// A collapsed parent keeps only its 22 pixel caption strip and is disabled, so it
				// cannot be used while the child is open.
				Assert.Equal(22, start.UiPanel.Height);
				Assert.False(start.UiPanel.InnerContainer.Enabled);
				Assert.True(child.UiPanel.Height > 100);

				bool refuse = true;
				child.Closing += (sender, e) => e.Cancel = refuse;
				// A cancelled Closing makes Close return false and leaves the child current.
				Assert.False(child.Close("nie"));
				Assert.Same(child, form.CurrentContent);

				object data = null;
				// The data passed to Close reaches Closed handlers, here "wynik".
				child.Closed += (sender, e) => data = e.Data;
				refuse = false;
				Assert.True(child.Close("wynik"));
				Assert.Equal("wynik", data);
				Assert.Same(start, form.CurrentContent);
				Assert.True(start.UiPanel.InnerContainer.Enabled);
				Assert.True(start.UiPanel.Height > 100);
			}
		}

		[Fact]
		public void WithoutCaptionsTheFirstCaptionShowsThePath()
		{
			using (Shell shell = new Shell(form => form.ShowCaptions = false))
			{
				shell.Form.ShowCurrentStartupPage();
				AbstractContent start = shell.Form.CurrentContent;
				Child child = new Child(start);
				child.Show();
				// With captions hidden, the first panel of the tab shows the whole path of
				// captions joined by "->", and drops the child's part when it closes.
				Assert.Equal("A->B", start.UiPanel.Text);
				child.Close();
				Assert.Equal("A", start.UiPanel.Text);
				Assert.Equal("A", shell.Form.ContentPanel.SelectedPanel.Text);
			}
		}

		[Fact]
		public void ClosingAPathStopsAtTheFirstRefusalAndTheLastCloseRemovesTheTab()
		{
			using (Shell shell = new Shell())
			{
				AbstractMainForm form = shell.Form;
				form.ShowCurrentStartupPage();
				AbstractContent start = form.CurrentContent;
				Child middle = new Child(start);
				middle.Show();
				Child top = new Child(middle);
				top.Show();
				bool refuse = true;
				middle.Closing += (sender, e) => e.Cancel = refuse;
				// Closing starts at the top of the path: top closes, then middle refuses, so the
				// call returns false with middle current.
				Assert.False(form.CloseCurrentPath(0));
				Assert.Same(middle, form.CurrentContent);
				refuse = false;
				Assert.True(form.CloseCurrentPath(1));
				Assert.Same(start, form.CurrentContent);

				// Selecting B opens StartB in a second tab; closing its whole path removes that
				// tab and makes A's start page current again.
				form.SelectOutlookNavigator("B");
				Assert.True(form.CurrentContent.CloseEntirePath());
				Assert.Single(form.ContentPanel.Panels.Cast<object>());
				Assert.Same(start, form.CurrentContent);
			}
		}

		[Fact]
		public void SelectingAContentTabSelectsItsModuleAndOtherModulesTabsCanBeHidden()
		{
			using (Shell shell = new Shell())
			{
				AbstractMainForm form = shell.Form;
				form.ShowCurrentStartupPage();
				form.SelectOutlookNavigator("B");
				// Selecting B after A's start page leaves one content tab per module, in that
				// order.
				UIPanelBase tabA = form.ContentPanel.Panels[0], tabB = form.ContentPanel.Panels[1];
				Assert.Equal(2, form.CountVisiblePaths);

				form.ContentPanel.SelectedPanel = tabA;
				Assert.Same(shell.A, form.SelectedOutlookNavigator);
				Assert.Equal("Filtry A", Shell.NavigatorShown(shell.A));
				Assert.IsType<StartA>(form.GetMostTopContentsFromOutlookNavigator(shell.A).Single());

				// Once tabs show only for the current module, switching modules closes the other
				// module's content tab and reopens this module's one.
				form.ShowTabsOnlyInCurrentOutlookNavigator = true;
				Shell.ClickTab(form.NaviPanel, shell.B);
				Assert.True(tabA.Closed);
				Assert.False(tabB.Closed);
				Assert.Equal(1, form.CountVisiblePaths);
				form.SelectOutlookNavigator("A");
				Assert.False(tabA.Closed);
				Assert.True(tabB.Closed);
			}
		}

		[Fact]
		public void TheContextNavigatorShowsInTheContextPanelWhichHidesAndShows()
		{
			using (Shell shell = new Shell())
			{
				AbstractMainForm form = shell.Form;
				AbstractContextNavigator context = new AbstractContextNavigator { Caption = "Kontekst", Icon = SystemIcons.Question };
				form.AbstractContextNavigator = context;
				Assert.Same(form.ContextPanel.InnerContainer, context.Parent);
				Assert.Equal("Kontekst", form.ContextPanel.Text);
				Assert.Same(SystemIcons.Question, form.ContextPanel.Icon);
				form.HideContextPanel();
				// Hiding sets the context panel width to 0; showing restores 150.
				Assert.Equal(0, form.ContextPanel.Width);
				form.ShowContextPanel();
				Assert.Equal(150, form.ContextPanel.Width);
			}
		}

		[Fact]
		public void ClosingTheMainFormClosesEveryPathUnlessSomethingRefuses()
		{
			using (Shell shell = new Shell())
			{
				AbstractMainForm form = shell.Form;
				form.ShowCurrentStartupPage();
				AbstractContent start = form.CurrentContent;
				form.SelectOutlookNavigator("B");

				bool cancelAll = true;
				form.BeforeClosingAllContents += (sender, e) => e.Cancel = cancelAll;
				// Cancelling BeforeClosingAllContents stops the whole close: the form stays
				// visible and both tabs remain.
				form.Close();
				Assert.True(form.Visible);
				Assert.Equal(2, form.ContentPanel.Panels.Count);

				cancelAll = false;
				bool refuse = true;
				start.Closing += (sender, e) => e.Cancel = refuse;
				// Paths are closed one by one: B's closes, A's start page refuses, so one tab
				// remains and the form stays open.
				form.Close();
				Assert.True(form.Visible);
				Assert.Same(start, form.CurrentContent);
				Assert.Single(form.ContentPanel.Panels.Cast<object>());

				refuse = false;
				form.Close();
				Assert.False(form.Visible);
				Assert.Empty(form.ContentPanel.Panels.Cast<object>());
			}
		}

		[Fact]
		public void AnMdiContainerDocksTheContentGroupToTheTopAndKeepsItsHeight()
		{
			using (Shell shell = new Shell())
			{
				AbstractMainForm form = shell.Form;
				form.IsMdiContainer = true;
				Assert.Equal(DockStyle.Top, form.ContentPanel.Dock);
				form.Height += 40;
				// The docked group keeps the height that fills the form below its top; this
				// expects caption height plus 7 pixels of frame to be left out.
				Assert.Equal(form.Height - form.ContentPanel.Top - SystemInformation.CaptionHeight - 7, form.ContentPanel.Height);
				form.IsMdiContainer = false;
				Assert.Equal(DockStyle.Fill, form.ContentPanel.Dock);
			}
		}

		[Fact]
		public void TheLayoutFileInTheStartupFolderIsLoadedAndApplied()
		{
			string file = Path.Combine(Application.StartupPath, "frameworkLayout.settings");
			// The ids in this file are the ones the assertions tie to the navigator panel (width
			// 240) and the context panel (closed).
			File.WriteAllText(file, "<Layout><Panel Id=\"63cfdb46-0cc7-494c-83cd-7ba5aafeba01\" Width=\"240\" />"
				+ "<Panel Id=\"b9360ac5-89f1-4727-8d41-2afe5d503803\" Closed=\"true\" /></Layout>");
			try
			{
				using (AbstractMainForm form = new AbstractMainForm())
				{
					Assert.True(FrameworkManager.GetInstance().IsLayoutLoaded);
					Assert.Equal(240, form.NaviPanel.Width);
					Assert.True(form.ContextPanel.Closed);
				}
				// A width that is not a number makes loading fail, which IsLayoutLoaded reports as
				// false.
				File.WriteAllText(file, "<Layout><Panel Id=\"63cfdb46-0cc7-494c-83cd-7ba5aafeba01\" Width=\"szeroki\" /></Layout>");
				using (AbstractMainForm form = new AbstractMainForm())
				{
					form.Show();
					Assert.False(FrameworkManager.GetInstance().IsLayoutLoaded);
				}
			}
			finally
			{
				// Deleting the file in finally keeps later forms from loading this layout.
				File.Delete(file);
			}
		}

		[Fact]
		public void FreezingOverlaysAPictureOfTheFormUntilUnfrozen()
		{
			using (Shell shell = new Shell())
			{
				AbstractMainForm form = shell.Form;
				form.BackColor = Color.Red;
				// DoEvents and Refresh paint the red background before the picture is taken, so
				// the pixel check sees red.
				Application.DoEvents();
				form.Refresh();
				PictureBox overlay = Dialogs.Find<PictureBox>(form, "_uiTmpFreezerPicture");
				form.FreezeAll(FreezingTransformationType.None);
				Assert.True(overlay.Visible);
				Bitmap picture = (Bitmap)overlay.Image;
				Assert.Equal(form.ClientSize, picture.Size);
				// A point at a quarter of the width and half the height is checked.
				Assert.Equal(Color.Red.ToArgb(), picture.GetPixel(picture.Width / 4, picture.Height / 2).ToArgb());
				form.UnfreezeMainPanel();
				Assert.False(overlay.Visible);
				Assert.Null(overlay.Image);
			}
		}
	}
}
