/*
 * Builds a fixed docked layout inside a user control and holds one AbstractContent reference. The
 * layout is a caption-less group that fills the control and is split into a top panel and a bottom
 * panel. Assigning Content stores the reference and raises ContentChanged. The two caption
 * properties read and write the panels' Text directly. The constructor builds every panel, so the
 * panel fields are set before any property is used.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Janus.Windows.UI;
using Janus.Windows.UI.Dock;

namespace PelveVia.Ui
{
    /// <summary>
    /// Common panel used to manage various <see cref="AbstractContent">content</see>.
    /// </summary>
    public class AbstractNavigator : UserControl
    {
        /// <summary>
        /// Stays null until Content is assigned, and only the Content getter reads it.
        /// </summary>
        private AbstractContent _abstractContent = null;
        protected UIPanelManager uiPanelManager;
        protected UIPanel _uiTopPanel;
        protected UIPanelInnerContainer _uiTopPanelContainer;
        protected UIPanel _uiBottomPanel;
        protected UIPanelInnerContainer _uiBottomPanelContainer;
        protected UIPanelGroup _uiMainPanel;
        private System.ComponentModel.IContainer components;

        public AbstractNavigator()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Clean up any resources being used
        ///</summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Associated default <see cref="AbstractContent">AbstractContext</see>.
        /// It can be replaced by calling other AbstractContent.
        /// </summary>
        public AbstractContent Content
        {
            get
            {
                return _abstractContent;
            }
            set
            {
                _abstractContent = value;
                // Raises the event on every assignment, even when the same instance or null is
                // assigned again.
                onContentChanged();
            }
        }
        /// <summary>
        /// Gets/sets top panel caption
        /// </summary>
        public string TopPanelCaption
        {
            get
            {
                return _uiTopPanel.Text;
            }
            set
            {
                _uiTopPanel.Text = value;
            }
        }
        /// <summary>
        /// Gets/sets bottom panel caption
        /// </summary>
        public string BottomPanelCaption
        {
            get
            {
                return _uiBottomPanel.Text;
            }
            set
            {
                _uiBottomPanel.Text = value;
            }
        }

        public event EventHandler ContentChanged;

        /// <summary>
        /// Wywoła zdarzenie ContentChanged
        /// </summary>
        protected void onContentChanged()
        {

            // With no subscribers the event field is null, so nothing is raised.
            if (ContentChanged != null)
                ContentChanged(this, new EventArgs());
        }

        /// <summary>
        /// Gives other classes in the assembly the group that holds both panels.
        /// </summary>
        internal UIPanelGroup MainPanelGroup
        {
            get
            {
                return _uiMainPanel;
            }
        }

        /// <summary>
        /// The BeginInit and SuspendLayout calls are paired with the EndInit and ResumeLayout calls
        /// at the end, so the panel manager applies its panel info and layout in one pass.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.uiPanelManager = new Janus.Windows.UI.Dock.UIPanelManager(this.components);
            this._uiMainPanel = new Janus.Windows.UI.Dock.UIPanelGroup();
            this._uiTopPanel = new Janus.Windows.UI.Dock.UIPanel();
            this._uiTopPanelContainer = new Janus.Windows.UI.Dock.UIPanelInnerContainer();
            this._uiBottomPanel = new Janus.Windows.UI.Dock.UIPanel();
            this._uiBottomPanelContainer = new Janus.Windows.UI.Dock.UIPanelInnerContainer();
            ((System.ComponentModel.ISupportInitialize)(this.uiPanelManager)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._uiMainPanel)).BeginInit();
            this._uiMainPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._uiTopPanel)).BeginInit();
            this._uiTopPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._uiBottomPanel)).BeginInit();
            this._uiBottomPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // uiPanelManager
            // 
            this.uiPanelManager.ContainerControl = this;
            this._uiMainPanel.Id = new System.Guid("c455a824-fc1d-46c3-b93e-3987bb6d2f95");
            this._uiTopPanel.Id = new System.Guid("b1361be1-feb2-45c7-85d5-90f21d345718");
            this._uiMainPanel.Panels.Add(this._uiTopPanel);
            this._uiBottomPanel.Id = new System.Guid("7796a18a-fd58-4aaf-b8f8-9fb0641d4ed6");
            this._uiMainPanel.Panels.Add(this._uiBottomPanel);
            this.uiPanelManager.Panels.Add(this._uiMainPanel);
            // 
            // Design Time Panel Info
            // 
            this.uiPanelManager.BeginPanelInfo();
            this.uiPanelManager.AddDockPanelInfo(new System.Guid("c455a824-fc1d-46c3-b93e-3987bb6d2f95"), Janus.Windows.UI.Dock.PanelGroupStyle.HorizontalTiles, Janus.Windows.UI.Dock.PanelDockStyle.Fill, true, new System.Drawing.Size(314, 402), true);
            this.uiPanelManager.AddDockPanelInfo(new System.Guid("b1361be1-feb2-45c7-85d5-90f21d345718"), new System.Guid("c455a824-fc1d-46c3-b93e-3987bb6d2f95"), 380, true);
            this.uiPanelManager.AddDockPanelInfo(new System.Guid("7796a18a-fd58-4aaf-b8f8-9fb0641d4ed6"), new System.Guid("c455a824-fc1d-46c3-b93e-3987bb6d2f95"), 380, true);
            this.uiPanelManager.AddFloatingPanelInfo(new System.Guid("939ea776-15a8-4e4d-b9c2-d9af231df73a"), Janus.Windows.UI.Dock.PanelGroupStyle.HorizontalTiles, true, new System.Drawing.Point(-1, -1), new System.Drawing.Size(-1, -1), false);
            this.uiPanelManager.AddFloatingPanelInfo(new System.Guid("f5ddda3f-bb4f-4e7e-a229-bd95c0bea1cb"), new System.Drawing.Point(-1, -1), new System.Drawing.Size(-1, -1), false);
            this.uiPanelManager.AddFloatingPanelInfo(new System.Guid("c01b813d-4abc-498e-9144-ee063e0f0c44"), new System.Drawing.Point(-1, -1), new System.Drawing.Size(-1, -1), false);
            this.uiPanelManager.AddFloatingPanelInfo(new System.Guid("c455a824-fc1d-46c3-b93e-3987bb6d2f95"), Janus.Windows.UI.Dock.PanelGroupStyle.HorizontalTiles, true, new System.Drawing.Point(-1, -1), new System.Drawing.Size(-1, -1), false);
            this.uiPanelManager.AddFloatingPanelInfo(new System.Guid("b1361be1-feb2-45c7-85d5-90f21d345718"), new System.Drawing.Point(-1, -1), new System.Drawing.Size(-1, -1), false);
            this.uiPanelManager.AddFloatingPanelInfo(new System.Guid("7796a18a-fd58-4aaf-b8f8-9fb0641d4ed6"), new System.Drawing.Point(-1, -1), new System.Drawing.Size(-1, -1), false);
            this.uiPanelManager.EndPanelInfo();
            // 
            // _uiMainPanel
            // 
            this._uiMainPanel.CaptionVisible = Janus.Windows.UI.InheritableBoolean.False;
            this._uiMainPanel.Location = new System.Drawing.Point(3, 3);
            this._uiMainPanel.Name = "_uiMainPanel";
            this._uiMainPanel.Size = new System.Drawing.Size(314, 402);
            this._uiMainPanel.StaticGroup = true;
            this._uiMainPanel.TabIndex = 4;
            this._uiMainPanel.Text = "Panel 0";
            // 
            // _uiTopPanel
            // 
            this._uiTopPanel.InnerContainer = this._uiTopPanelContainer;
            this._uiTopPanel.Location = new System.Drawing.Point(0, 0);
            this._uiTopPanel.Name = "_uiTopPanel";
            this._uiTopPanel.Size = new System.Drawing.Size(314, 199);
            this._uiTopPanel.TabIndex = 4;
            this._uiTopPanel.Text = "Panel 1";
            // 
            // _uiTopPanelContainer
            // 
            this._uiTopPanelContainer.Location = new System.Drawing.Point(1, 23);
            this._uiTopPanelContainer.Name = "_uiTopPanelContainer";
            this._uiTopPanelContainer.Size = new System.Drawing.Size(312, 175);
            this._uiTopPanelContainer.TabIndex = 0;
            // 
            // _uiBottomPanel
            // 
            this._uiBottomPanel.InnerContainer = this._uiBottomPanelContainer;
            this._uiBottomPanel.Location = new System.Drawing.Point(0, 203);
            this._uiBottomPanel.Name = "_uiBottomPanel";
            this._uiBottomPanel.Size = new System.Drawing.Size(314, 199);
            this._uiBottomPanel.TabIndex = 4;
            this._uiBottomPanel.Text = "Panel 2";
            // 
            // _uiBottomPanelContainer
            // 
            this._uiBottomPanelContainer.Location = new System.Drawing.Point(1, 23);
            this._uiBottomPanelContainer.Name = "_uiBottomPanelContainer";
            this._uiBottomPanelContainer.Size = new System.Drawing.Size(312, 175);
            this._uiBottomPanelContainer.TabIndex = 0;
            // 
            // AbstractLeftPanel
            // 
            this.Controls.Add(this._uiMainPanel);
            this.Name = "AbstractLeftPanel";
            this.Size = new System.Drawing.Size(320, 408);
            ((System.ComponentModel.ISupportInitialize)(this.uiPanelManager)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._uiMainPanel)).EndInit();
            this._uiMainPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._uiTopPanel)).EndInit();
            this._uiTopPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._uiBottomPanel)).EndInit();
            this._uiBottomPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }

    }
}
