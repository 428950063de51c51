// Stand-in for the Janus Windows Forms controls (not served by any registry), written from
// PelveVia's callers: the shared enums and styles, the visual style manager and the status bar,
// built on plain Windows Forms.
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Janus.Windows.UI
{
	public enum InheritableBoolean { Default, True, False }

	public enum Appearance { Normal, FlatBorderless }

	public enum VisualStyle { Standard, Office2003 }

	/// <summary>
	/// Font and colours of a caption or a container; an empty value means "inherit".
	/// </summary>
	public class UIFormatStyle
	{
		public Font Font { get; set; }
		public Color BackColor { get; set; } = Color.Empty;
		public Color ForeColor { get; set; } = Color.Empty;
	}
}

namespace Janus.Windows.GridEX
{
	public enum TextAlignment { Near, Center, Far }

	public enum VisualStyle { Standard, Office2003 }
}

namespace Janus.Windows.Common
{
	/// <summary>
	/// The stand-in has one visual style, which every control already shows.
	/// </summary>
	public class VisualStyleManager : Component
	{
		public void AddControl(Control control, bool includeChildren)
		{
		}
	}
}

namespace Janus.Windows.UI.StatusBar
{
	public class UIStatusBar : System.Windows.Forms.StatusBar
	{
		public UIStatusBar()
		{
			Dock = DockStyle.Bottom;
		}

		public Color PanelsBorderColor { get; set; }
	}
}
