/*
 * Holds a title-bar icon, a caption and a caption-visibility flag, and raises LayoutChanged after
 * each of them is set. The event arguments always carry all three current values. The
 * OutlookNavigator property walks up three parent levels: inner container, panel, navigator. It
 * returns the navigator only when that exact chain is present. The constructor takes its back
 * color from the framework's default panel settings, but only when a FrameworkManager instance
 * exists.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Janus.Windows.UI;
using Janus.Windows.UI.Dock;

namespace PelveVia.Ui
{
    public class AbstractStaticNavigator : UserControl
    {
        private System.ComponentModel.Container components = null;

        public OutlookNavigator OutlookNavigator
        {
            get
            {
                // For example, a control sitting in a UIPanelInnerContainer whose UIPanel parent
                // is not inside an OutlookNavigator falls through to null.
                if (Parent != null && Parent is UIPanelInnerContainer &&
                    Parent.Parent != null && Parent.Parent is UIPanel &&
                    Parent.Parent.Parent != null && Parent.Parent.Parent is OutlookNavigator)
                    return (OutlookNavigator)Parent.Parent.Parent;

                return null;
            }
        }

        /// <summary>
        /// The library's tri-state copy of CaptionVisible. It starts as False to match
        /// _captionVisible, and the setter only ever assigns True or False.
        /// </summary>
        internal InheritableBoolean JanusCaptionVisible = InheritableBoolean.False;


        public AbstractStaticNavigator()
        {
            InitializeComponent();
            // When GetInstance returns null, the control keeps its default back color.
            if (FrameworkManager.GetInstance() != null)
                BackColor = FrameworkManager.GetInstance().DefaultPanelSettings.InnerContainerFormatStyle.BackColor;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        [Category("Design"),
        Description("Ikona wyświetlana na górnej belce")]
        public Icon Icon
        {
            get
            {
                return _icon;
            }
            set
            {
                _icon = value;
                // Raised even when the new value equals the old one.
                OnLayuotChanged();
            }
        }

        [Category("Design"),
        Description("Tutył wyświetlana na górnej belce")]
        public string Caption
        {
            get
            {
                return _caption;
            }
            set
            {
                _caption = value;
                OnLayuotChanged();
            }
        }

        [Category("Design"),
        Description("Widoczność tytułu na górnej belce")]
        public bool CaptionVisible
        {
            get
            {
                return _captionVisible;
            }
            set
            {
                _captionVisible = value;
                // JanusCaptionVisible is updated before the event is raised, so subscribers see
                // the new value in the arguments.
                if (value)
                    JanusCaptionVisible = InheritableBoolean.True;
                else
                    JanusCaptionVisible = InheritableBoolean.False;
                OnLayuotChanged();
            }
        }

        private Icon _icon = null;
        private string _caption;
        private bool _captionVisible = false;

        public delegate void LayoutChangedDelegate(object sender, LayoutChangedEventArgs e);
        public event LayoutChangedDelegate LayoutChanged;
        protected void OnLayuotChanged()
        {
            // The arguments are built from the fields at raise time, so a subscriber gets the full
            // current state, not just the member that changed.
            if (LayoutChanged != null)
                LayoutChanged(this, new LayoutChangedEventArgs(_icon, _caption, JanusCaptionVisible));
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }

    }

    /// <summary>
    /// A plain holder that does not derive from EventArgs. Its public fields are filled once by the
    /// constructor.
    /// </summary>
    public class LayoutChangedEventArgs
    {
        public Icon Icon;
        public string Caption;
        public InheritableBoolean CaptionVisible;
        public LayoutChangedEventArgs(Icon icon, string caption, InheritableBoolean captionVisible)
        {
            Icon = icon;
            Caption = caption;
            CaptionVisible = captionVisible;
        }
    }
}
