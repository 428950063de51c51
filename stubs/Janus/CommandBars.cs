// Stand-in for the Janus command-bar dialogs, written from PelveVia's callers: the base forms
// that NameToolBarForm, CustomizeCommandManagerDialog and KeyboardCommandManagerDialog relabel.
// Each creates and lays out the controls those classes name; OK and Cancel give their
// DialogResult and Close closes. There is no command manager behind the lists.
using System.Windows.Forms;
using Janus.Windows.EditControls;
using Janus.Windows.UI.Tab;

namespace Janus.Windows.UI.CommandBars
{
	public class CommandBarDialogBase : Form
	{
		protected CommandBarDialogBase()
		{
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
		}

		protected static T Place<T>(Control parent, T control, string text, int x, int y, int width, int height) where T : Control
		{
			control.Text = text;
			control.SetBounds(x, y, width, height);
			parent.Controls.Add(control);
			return control;
		}
	}

	public class NameCommandBarForm : CommandBarDialogBase
	{
		protected Label label1 = new Label();
		protected TextBox txtName = new TextBox();
		protected Button btnOK = new Button();
		protected Button btnCancel = new Button();

		public NameCommandBarForm()
		{
			Place(this, label1, "&Toolbar name:", 8, 10, 120, 16);
			Place(this, txtName, "", 8, 28, 248, 20);
			Place(this, btnOK, "OK", 100, 50, 75, 23).DialogResult = DialogResult.OK;
			Place(this, btnCancel, "Cancel", 181, 50, 75, 23).DialogResult = DialogResult.Cancel;
			AcceptButton = btnOK;
			CancelButton = btnCancel;
			ClientSize = new System.Drawing.Size(264, 76);
			Text = "New Toolbar";
		}

		/// <summary>
		/// The name typed for the new command bar.
		/// </summary>
		public string CommandBarName
		{
			get { return txtName.Text; }
		}
	}

	public class CustomizeForm : CommandBarDialogBase
	{
		protected UITab janusTab = new UITab();
		protected UITabPage jtpToolbars = new UITabPage();
		protected UITabPage jtpCommands = new UITabPage();
		protected UITabPage jtpOptions = new UITabPage();
		protected Button btnClose = new Button();
		protected Button btnKeyboard = new Button();
		protected Button btnNew = new Button();
		protected Button btnRename = new Button();
		protected Button btnDelete = new Button();
		protected Button btnReset = new Button();
		protected Button btnResetUsageData = new Button();
		protected Button btnModifySelection = new Button();
		protected Button btnDescription = new Button();
		protected Label lblToolbars = new Label();
		protected Label lblPersonalize = new Label();
		protected Label lblOther = new Label();
		protected Label lblAnimation = new Label();
		protected Label lblInfo1 = new Label();
		protected Label lblCategories = new Label();
		protected Label lblCommands = new Label();
		protected Label lblSelected = new Label();
		protected ListView lvwToolbars = new ListView();
		protected ListBox lbCategories = new ListBox();
		protected ListBox lbCommands = new ListBox();
		protected CheckBox chkAlwaysShow = new CheckBox();
		protected CheckBox chkShowAfterDelay = new CheckBox();
		protected CheckBox chkLargeIcons = new CheckBox();
		protected CheckBox chkFontName = new CheckBox();
		protected CheckBox chkScreenTips = new CheckBox();
		protected CheckBox chkShortcutTips = new CheckBox();
		protected ComboBox jcboAnimation = new ComboBox();

		/// <summary>
		/// In this stub the buttons other than Close get no handlers and the lists get no items, so
		/// they do nothing. The Janus dialog fills them from its command manager.
		/// </summary>
		public CustomizeForm()
		{
			Place(this, janusTab, "", 7, 7, 376, 284);
			janusTab.TabPages.AddRange(new TabPage[] { jtpToolbars, jtpCommands, jtpOptions });
			jtpToolbars.Text = "Tool&bars";
			jtpCommands.Text = "&Commands";
			jtpOptions.Text = "&Options";

			Place(jtpToolbars, lblToolbars, "Toolbars:", 8, 8, 78, 17);
			Place(jtpToolbars, lvwToolbars, "", 8, 28, 264, 220).CheckBoxes = true;
			lvwToolbars.View = View.List;
			Place(jtpToolbars, btnNew, "&New...", 279, 28, 84, 23);
			Place(jtpToolbars, btnRename, "R&ename...", 279, 58, 84, 23);
			Place(jtpToolbars, btnDelete, "&Delete", 279, 88, 84, 23);
			Place(jtpToolbars, btnReset, "&Reset...", 279, 118, 84, 23);

			Place(jtpCommands, lblInfo1, "To add a command to a toolbar: select a category and drag the command out of this dialog box to a toolbar.", 8, 6, 356, 32);
			Place(jtpCommands, lblCategories, "Ca&tegories:", 8, 42, 56, 17);
			Place(jtpCommands, lbCategories, "", 8, 60, 150, 140);
			Place(jtpCommands, lblCommands, "Comman&ds:", 166, 42, 55, 17);
			Place(jtpCommands, lbCommands, "", 166, 60, 198, 140);
			Place(jtpCommands, lblSelected, "Selected command:", 8, 204, 117, 17);
			Place(jtpCommands, btnDescription, "Description", 8, 222, 100, 24);
			Place(jtpCommands, btnModifySelection, "&Modify Selection", 116, 222, 128, 24);

			Place(jtpOptions, lblPersonalize, "Personalized Menus and Toolbars", 8, 8, 205, 17);
			Place(jtpOptions, chkAlwaysShow, "Always show full menus", 16, 28, 340, 20);
			Place(jtpOptions, chkShowAfterDelay, "Show full menus after a short delay", 32, 50, 320, 20);
			Place(jtpOptions, btnResetUsageData, "&Reset menu and toolbar usage data", 16, 74, 224, 24);
			Place(jtpOptions, lblOther, "Other", 8, 106, 27, 17);
			Place(jtpOptions, chkLargeIcons, "&Large icons", 16, 126, 340, 20);
			Place(jtpOptions, chkFontName, "List font names in their font", 16, 148, 340, 20);
			Place(jtpOptions, chkScreenTips, "Show ScreenTips on toolbars", 16, 170, 340, 20);
			Place(jtpOptions, chkShortcutTips, "Show shortcut keys in ScreenTips", 32, 192, 320, 20);
			Place(jtpOptions, lblAnimation, "&Menu animations:", 16, 218, 85, 17);
			Place(jtpOptions, jcboAnimation, "", 110, 216, 130, 21).DropDownStyle = ComboBoxStyle.DropDownList;
			jcboAnimation.Items.AddRange(new object[] { "(System default)", "Random", "Unfold", "Slide", "Fade", "None" });
			jcboAnimation.SelectedIndex = 0;

			Place(this, btnKeyboard, "&Keyboard...", 7, 300, 90, 23);
			Place(this, btnClose, "Close", 293, 300, 90, 23).Click += delegate { Close(); };
			CancelButton = btnClose;
			ClientSize = new System.Drawing.Size(390, 332);
			Text = "Customize";
		}

		public string AnimationTextSystem { get { return (string)jcboAnimation.Items[0]; } set { jcboAnimation.Items[0] = value; } }
		public string AnimationTextRandom { get { return (string)jcboAnimation.Items[1]; } set { jcboAnimation.Items[1] = value; } }
		public string AnimationTextUnfold { get { return (string)jcboAnimation.Items[2]; } set { jcboAnimation.Items[2] = value; } }
		public string AnimationTextSlide { get { return (string)jcboAnimation.Items[3]; } set { jcboAnimation.Items[3] = value; } }
		public string AnimationTextFade { get { return (string)jcboAnimation.Items[4]; } set { jcboAnimation.Items[4] = value; } }
		public string AnimationTextNone { get { return (string)jcboAnimation.Items[5]; } set { jcboAnimation.Items[5] = value; } }
	}

	public class CustomizeKeyboardForm : CommandBarDialogBase
	{
		protected ComboBox cboShortcuts = new ComboBox();
		protected Button btnAssign = new Button();
		protected Button btnRemove = new Button();
		protected Button btnReset = new Button();
		protected Button btnClose = new Button();
		protected Label lblAssigned = new Label();
		protected Label lblAssignedTo = new Label();
		protected ListBox lbCommands = new ListBox();
		protected ListBox lbCategories = new ListBox();
		protected Label lblInfo1 = new Label();
		protected Label lblInfo2 = new Label();
		protected ListBox lbCurrentShortcut = new ListBox();
		protected UIGroupBox grpDescription = new UIGroupBox();
		protected Label lblDescription = new Label();
		protected Label lblCategories = new Label();
		protected Label lblCommands = new Label();
		protected Label lblCurrentShortcut = new Label();
		protected Label lblNewShortcut = new Label();

		public CustomizeKeyboardForm()
		{
			Place(this, lblInfo1, "Specify a command", 8, 8, 120, 16);
			Place(this, lblCategories, "&Categories:", 8, 28, 56, 16);
			Place(this, lbCategories, "", 8, 46, 148, 95);
			Place(this, lblCommands, "Co&mmands:", 162, 28, 57, 16);
			Place(this, lbCommands, "", 162, 46, 196, 95);
			Place(this, grpDescription, "Description", 8, 146, 350, 60);
			Place(grpDescription, lblDescription, "", 8, 16, 328, 40);
			Place(this, lblInfo2, "Specify a shortcut", 8, 212, 120, 16);
			Place(this, lblCurrentShortcut, "C&urrent keys:", 8, 232, 78, 16);
			Place(this, lbCurrentShortcut, "", 8, 250, 148, 56);
			Place(this, lblNewShortcut, "Press &new shortcut key:", 162, 232, 120, 16);
			Place(this, cboShortcuts, "", 162, 250, 196, 20);
			Place(this, lblAssigned, "Currently assigned to:", 162, 276, 127, 16);
			Place(this, lblAssignedTo, "", 162, 294, 196, 16);
			Place(this, btnAssign, "&Assign", 8, 312, 75, 23);
			Place(this, btnRemove, "&Remove", 89, 312, 75, 23);
			Place(this, btnReset, "Reset All...", 170, 312, 108, 23);
			Place(this, btnClose, "Close", 284, 336, 75, 23).Click += delegate { Close(); };
			CancelButton = btnClose;
			ClientSize = new System.Drawing.Size(366, 368);
			Text = "Customize Keyboard";
		}
	}
}
