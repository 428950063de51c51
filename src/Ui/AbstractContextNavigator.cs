/*
 * Holds a caption and an icon for a side-panel control that framework code pairs with a Janus
 * UIPanel through the internal UIPanel property. The caption is pushed into the panel's Text when
 * the panel is attached and whenever the caption changes afterwards; the icon is only stored.
 */
using System.ComponentModel;
using System.Windows.Forms;
using Janus.Windows.UI;
using Janus.Windows.UI.Dock;
namespace PelveVia.Ui
{
	public class AbstractContextNavigator : System.Windows.Forms.UserControl
	{
		#region komponenty
		private System.ComponentModel.Container components = null;
		#endregion

		#region zmienne
		private string _caption;
		private UIPanel _panel;
		private System.Drawing.Icon _icon;
		#endregion

		public AbstractContextNavigator()
		{
			InitializeComponent();
			if (FrameworkManager.GetInstance() != null)
				this.BackColor = FrameworkManager.GetInstance().DefaultPanelSettings.InnerContainerFormatStyle.BackColor;
		}

		#region Properties & Fields
		/// <summary>
		/// Assigning a panel immediately copies the current caption into it, so the value must not
		/// be null.
		/// </summary>
		internal UIPanel UIPanel
		{
			get { return _panel;}
			set
			{
				_panel = value;
				_panel.Text = _caption;
			}
		}
		public string Caption
		{
			get{return this._caption;}
			set
			{
				this._caption = value;
				if (this._panel!= null)
				{
					this._panel.Text = this._caption;
				}
			}
		}
		/// <summary>
		/// Only stored; it is not pushed to the panel.
		/// </summary>
		public System.Drawing.Icon Icon
		{
			get{return this._icon;}
			set
			{
				this._icon = value;
			}
		}
		#endregion

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion

		
	}
}
