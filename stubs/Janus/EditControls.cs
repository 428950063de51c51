// Stand-in for the Janus edit controls, written from PelveVia's callers: buttons, group boxes,
// an editable combo box that asks before it drops down, text boxes and tab controls, each built
// on the plain Windows Forms control of the same kind.
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Janus.Windows.UI;
using Janus.Windows.UI.Dock;

namespace Janus.Windows.EditControls
{
	public class UIButton : Button
	{
		private Janus.Windows.UI.Appearance appearance;

		public Janus.Windows.UI.Appearance Appearance
		{
			get { return appearance; }
			set
			{
				appearance = value;
				FlatStyle = value == Janus.Windows.UI.Appearance.FlatBorderless ? FlatStyle.Flat : FlatStyle.Standard;
				FlatAppearance.BorderSize = value == Janus.Windows.UI.Appearance.FlatBorderless ? 0 : 1;
			}
		}
	}

	public class UIGroupBox : GroupBox, ISupportInitialize
	{
		public PanelVisualStyle VisualStyle { get; set; }

		public void BeginInit()
		{
			SuspendLayout();
		}

		public void EndInit()
		{
			ResumeLayout();
		}
	}

	public class UIComboBoxItem
	{
		public UIComboBoxItem(object value)
		{
			Value = value;
		}

		public object Value { get; }

		public string Text
		{
			get { return Value == null ? "" : Value.ToString(); }
		}

		public override string ToString()
		{
			return Text;
		}
	}

	public class UIComboBoxItemCollection
	{
		private readonly ComboBox owner;

		internal UIComboBoxItemCollection(ComboBox owner)
		{
			this.owner = owner;
		}

		public int Count
		{
			get { return owner.Items.Count; }
		}

		public UIComboBoxItem Add(object value)
		{
			UIComboBoxItem item = new UIComboBoxItem(value);
			owner.Items.Add(item);
			return item;
		}

		public void Clear()
		{
			owner.Items.Clear();
		}
	}

	/// <summary>
	/// An editable combo box. DroppingDown is raised before the list opens, so a handler can
	/// fill it; setting Cancel keeps it closed.
	/// </summary>
	public class UIComboBox : ComboBox
	{
		public UIComboBox()
		{
			Items = new UIComboBoxItemCollection(this);
		}

		public new UIComboBoxItemCollection Items { get; }
		public VisualStyle VisualStyle { get; set; }

		public event EventHandler SelectedItemChanged;
		public event CancelEventHandler DroppingDown;

		public new UIComboBoxItem SelectedItem
		{
			get { return base.SelectedItem as UIComboBoxItem; }
			set { base.SelectedItem = value; }
		}

		/// <summary>
		/// Windows Forms under Mono sizes the list before OnDropDown, so a list that the handler
		/// changed is opened once more to show what it holds.
		/// </summary>
		protected override void OnDropDown(EventArgs e)
		{
			if (reopening)
			{
				reopening = false;
				base.OnDropDown(e);
				return;
			}
			int count = base.Items.Count;
			CancelEventArgs args = new CancelEventArgs();
			DroppingDown?.Invoke(this, args);
			if (args.Cancel)
			{
				DroppedDown = false;
				return;
			}
			base.OnDropDown(e);
			if (base.Items.Count != count && IsHandleCreated)
			{
				reopening = true;
				BeginInvoke((MethodInvoker)delegate
				{
					DroppedDown = false;
					DroppedDown = true;
				});
			}
		}

		private bool reopening;

		protected override void OnSelectedIndexChanged(EventArgs e)
		{
			base.OnSelectedIndexChanged(e);
			SelectedItemChanged?.Invoke(this, e);
		}
	}
}

namespace Janus.Windows.GridEX.EditControls
{
	public class EditBox : TextBox
	{
		private TextAlignment textAlignment;

		public VisualStyle VisualStyle { get; set; }

		public TextAlignment TextAlignment
		{
			get { return textAlignment; }
			set
			{
				textAlignment = value;
				TextAlign = value == TextAlignment.Center ? HorizontalAlignment.Center
					: value == TextAlignment.Far ? HorizontalAlignment.Right : HorizontalAlignment.Left;
			}
		}
	}
}

namespace Janus.Windows.UI.Tab
{
	public class UITab : TabControl, ISupportInitialize
	{
		public void BeginInit()
		{
			SuspendLayout();
		}

		public void EndInit()
		{
			ResumeLayout();
		}
	}

	public class UITabPage : TabPage
	{
	}
}
