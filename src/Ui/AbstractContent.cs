/*
 * Base user control for content pages that are hosted in a Janus UIPanel and grouped in a
 * ContentContainer held in ParentContentGroup. Show creates the group if none exists, hands the
 * content to FrameworkManager, adds it to the group (or focuses the group if it is already there),
 * and then raises the static ContentShowed and the instance Showed events. Close lets Closing
 * handlers veto, removes the content from the group, drops its panel, and then raises Closed and
 * the static ContentClosed. A content built with a parent shares that parent's group, caption flag
 * and OutlookNavigator. The UiPanel is created on first access, wraps this control, and receives
 * the current Icon on every access.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;
using Janus.Windows.UI.Dock;
using Janus.Windows.UI;
namespace PelveVia.Ui
{
	public class AbstractContent : UserControl
	{
        /// <summary>
        /// Defaults to true. It is copied into the group when Show creates one and when the
        /// property is set, and it is taken from the parent's group when ParentContent is assigned.
        /// </summary>
        private bool showCaptionInPath = true;
		private DialogResult _dialogResult;
        private bool _showTabPage = true;
		#region komponenty
		private System.ComponentModel.Container components = null;
		#endregion

		#region zdarzenia
		public event CloseContentEventHandler Closed;
		public event CancelEventHandler Closing;
		public event EventHandler CaptionChanged;
		public event EventHandler ActiveChanged;
		/// <summary>
		/// These two events are static, so a handler sees Show and Close for every content
		/// instance. ContentShowed fires after each Show, and ContentClosed fires only after a
		/// Close that was not cancelled.
		/// </summary>
		public static event EventHandler ContentShowed;
		public static event EventHandler ContentClosed;
		public event EventHandler Showed;
		#endregion

        #region zmienne
		private AbstractNavigator _abstractNavigator;
		private OutlookNavigator _outlookNavigatorPanel;
        /// <summary>
        /// An empty string means no navigator class is set. The Navigator getter only creates an
        /// instance when this is non-empty.
        /// </summary>
        private string _abstractNavigatorClass = "";
		private string _caption = "";
		/// <summary>
		/// Built on first access by the UiPanel getter. Close sets it back to null.
		/// </summary>
		private UIPanel _uiPanel=null;
        /// <summary>
        /// Keeps the last icon assigned through Icon, so SetIconVisibility(true) can restore it
        /// after it was hidden.
        /// </summary>
        private System.Drawing.Icon _hiddenIcon;
		private System.Drawing.Icon _icon;
        private ContentDockStyle _panelDockStyle;
		private string _captionOnTab;
		private System.Drawing.Icon _iconOnTab;
		private bool _active = false;
		private AbstractContent _parentContent;
		/// <summary>
		/// Shared by a parent content and every child whose ParentContent is set to it. If it is
		/// still null when Show runs, Show creates it.
		/// </summary>
		[Browsable(false)] internal ContentContainer ParentContentGroup=null;
		#endregion

		/// <summary>
		/// Chains with null, so the content starts with no parent and no group.
		/// </summary>
		public AbstractContent():this(null){
		}

        public AbstractContent(AbstractContent parentContent)
		{
            InitializeComponent();


			// The BackColor is taken from the framework defaults only when a FrameworkManager
			// instance exists. Otherwise the SystemColors.Control set in InitializeComponent
			// stays.
			if (FrameworkManager.GetInstance() != null)
				this.BackColor = FrameworkManager.GetInstance().DefaultPanelSettings.InnerContainerFormatStyle.BackColor;

			//Wpisywanie wartości ParentContent
			if (parentContent != null)
			{
				// Assigns the property rather than the field, so its setter also copies the group,
				// the caption flag and the navigator panel. That setter dereferences the parent,
				// which is why null is filtered out here.
				this.ParentContent = parentContent;
			}

			// Registration with the visual style manager waits until Load. It is skipped when
			// there is no main form or that form has no manager.
			this.Load += new EventHandler(AbstractContent_Load);
		}

		void AbstractContent_Load(object sender, EventArgs e)
		{
            if(AbstractMainForm.MainForm != null && AbstractMainForm.MainForm.VisualStyleManager != null)
			AbstractMainForm.MainForm.VisualStyleManager.AddControl(this, true);
		}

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

		private void OnClosed(object obj)
		{
			if (Closed != null)
			{
				Closed(this, new CloseContentEventArgs(obj));
			}
		}

		/// <summary>
		/// With no subscribers, closing goes ahead. Otherwise every handler shares one
		/// CancelEventArgs, and the result is the inverse of Cancel as it stands after all of them
		/// have run.
		/// </summary>
		private bool OnClosing()
		{
			if (Closing != null)
			{
				CancelEventArgs e = new CancelEventArgs();
				Closing(this, e);
				return !e.Cancel;
			}
			return true;
		}

        /// <summary>
        /// Makes the control fill its parent. AutoScroll is turned off for Dockable and on for
        /// Scrollable, the same rule the DockStyle setter applies.
        /// </summary>
        public void AdjustScroll()
        {
            Dock = System.Windows.Forms.DockStyle.Fill;
            if (DockStyle == ContentDockStyle.Dockable)
            {
                AutoScroll = false;
            }
            else
            {
                AutoScroll = true;
            }
        }


		/// <summary>
		/// Raised by the Active setter on every assignment, even when the value does not change.
		/// </summary>
		public void onActiveChanged()
		{
			if (ActiveChanged != null)
			{
				ActiveChanged(this, new EventArgs());
			}
		}

        public bool ShowCaptionInPath
        {
            get { return showCaptionInPath; }
            set 
            { 
                this.showCaptionInPath = value;
                // The flag also lives on the shared group, so setting it here overwrites the value
                // seen by every content in that group.
                if (ParentContentGroup != null)
                    ParentContentGroup.ShowCaptions = this.showCaptionInPath;
            }
        }

        /// <summary>
        /// Calling this a second time on content already in the group does not add a duplicate; it
        /// focuses the group instead. FrameworkManager.GetInstance() is used here without a null
        /// check, so it must return an instance when Show is called.
        /// </summary>
        public void Show()
        {
			if (ParentContentGroup == null)
			{
				ParentContentGroup = new ContentContainer();
                ParentContentGroup.ShowCaptions = this.showCaptionInPath;
			}

			// Group layout stays suspended while the content is registered, added and created, and
			// it resumes only after CreateControl.
			ParentContentGroup.SuspendGroupLayout();

			FrameworkManager.GetInstance().ShowContent(this);
            if (!ParentContentGroup.ContainContent(this))
            {
                ParentContentGroup.AddContent(this);
            }
            else
            {
                ParentContentGroup.Focus();
            }
			ParentContentGroup.CreateControl();
			ParentContentGroup.ResumeGroupLayout();
        
			onContentShowed();

        }

		/// <summary>
		/// The static ContentShowed is raised before the instance Showed.
		/// </summary>
		protected void onContentShowed()
		{
			if (ContentShowed != null)
			{
				ContentShowed(this, new EventArgs());
			}

			if (Showed != null)
			{
				Showed(this, new EventArgs());
			}
		}

		protected void onContentClosed()
		{
			if (ContentClosed != null)
			{
				ContentClosed(this, new EventArgs());
			}
		}

		/// <summary>
		/// The navigator panel is stored before Show runs, so it is already in place when the
		/// content is shown.
		/// </summary>
		public void Show(OutlookNavigator currentModule)
		{
			OutlookNavigatorPanel = currentModule;
			Show();
		}


		public bool Close()
		{
			return Close(null);
		}

		/// <summary>
		/// Requires ParentContentGroup to exist, which is the case after Show or after inheriting a
		/// group from a parent. The group does the closing and returns the result.
		/// </summary>
		public bool CloseEntirePath(int closeUntil)
		{
			return ParentContentGroup.CloseEntirePath(closeUntil);
		}
		/// <summary>
		/// Passes 0 as closeUntil.
		/// </summary>
		public bool CloseEntirePath()
		{
			return CloseEntirePath(0);
		}


		/// <summary>
		/// If Closing is cancelled, this returns false and nothing has changed. Otherwise the
		/// content leaves the group, the panel is emptied and released, Closed receives data, and
		/// then the static ContentClosed fires.
		/// </summary>
		public bool Close(object data)
		{
			//Zamykanie wszystkich aktywnych okient
			if (!OnClosing())
			{
				return false;
			}


			//Usuwanie referencji
			if(ParentContentGroup!=null)
			{ParentContentGroup.RemoveContent(this);}

			//Zmniejszanie liczby referencji
			if(_uiPanel!=null)
			{_uiPanel.Controls.Clear();
			 // With the field cleared, a later UiPanel access builds a fresh panel instead of
			 // reusing the emptied one.
			 _uiPanel=null;
			}
			OnClosed(data);
			onContentClosed();
			
			return true;
		}


		/// <summary>
		/// Only _icon is toggled; _hiddenIcon is kept. The UiPanel getter copies Icon into the
		/// panel each time it is accessed, so the change shows from the next access on.
		/// </summary>
		public void SetIconVisibility(bool visible)
		{
			if (visible)
			{
				this._icon = _hiddenIcon;
			}
			else
			{
				this._icon = null;
			}
		}


        public bool ShowTabPage
        {
            get { return _showTabPage;}
            set { this._showTabPage = value; }
        }

        /// <summary>
        /// Every assignment raises ActiveChanged, whether or not the value changed.
        /// </summary>
        public bool Active
        {
            get { return _active; }
            set
            {
                _active = value;
                onActiveChanged();
            }
        }

        /// <summary>
        /// Reading this or the related style properties goes through UiPanel, so it creates the
        /// panel if none exists.
        /// </summary>
        public UIFormatStyle CaptionFormatStyle
        {
            get { return UiPanel.CaptionFormatStyle; }
        }

        public UIFormatStyle ActiveCaptionFormatStyle
        {
            get { return UiPanel.ActiveCaptionFormatStyle; }
        }

        public InheritableBoolean UseCaptionFormatStyle
        {
            get { return UiPanel.UseCaptionFormatStyle; }
            set { UiPanel.UseCaptionFormatStyle = value; }
        }

        public InheritableBoolean UseActiveCaptionFormatStyle
        {
            get { return UiPanel.UseActiveCaptionStyle; }
            set { UiPanel.UseActiveCaptionStyle = value; }
        }


        public DialogResult DialogResult
        {
          get { return _dialogResult; }
          set { _dialogResult = value; }
        }


		#region Properties & Fields

        /// <summary>
        /// On first read with a class name set, the entry assembly creates an instance by that name
        /// only to learn its type. Activator then builds a second instance of that type, which is
        /// kept and gets this content as its Content.
        /// </summary>
        [Browsable(false)]
        public AbstractNavigator Navigator
		{
			get 
			{
				if (_abstractNavigator == null && _abstractNavigatorClass != "")
				{
                    Type type = Assembly.GetEntryAssembly().CreateInstance(_abstractNavigatorClass).GetType();
					_abstractNavigator = (AbstractNavigator)Activator.CreateInstance(type);
					_abstractNavigator.Content = this;
				}
				return _abstractNavigator; 
			}
			set 
			{
				_abstractNavigator = value; 
			}
		}
		public string NavigatorClass
		{
			get { return _abstractNavigatorClass; }
			set 
			{
				_abstractNavigatorClass = value; 
			}
		}

		public OutlookNavigator OutlookNavigatorPanel
		{
			get{return _outlookNavigatorPanel;}
			set
			{
				_outlookNavigatorPanel = value;
			}
		}

		public void UsunReferencjaParentContent()
		{
			this._parentContent = null;
		}

		/// <summary>
		/// The setter dereferences the value, so it must not be null. UsunReferencjaParentContent
		/// clears the reference without touching the group or navigator. The group and navigator
		/// panel are copied at assignment and do not follow later changes on the parent.
		/// </summary>
		public AbstractContent ParentContent
		{
			get { return _parentContent;}
			set
			{
				this._parentContent = value;
				this.ParentContentGroup = _parentContent.ParentContentGroup;
                if (this.ParentContentGroup != null)
                {
                    // The caption flag is inherited only when the parent has a group; otherwise
                    // this content keeps its own flag.
                    this.showCaptionInPath = _parentContent.ParentContentGroup.ShowCaptions;
                }
				this.OutlookNavigatorPanel = _parentContent.OutlookNavigatorPanel;
			}
		}

		public string Caption
		{
			get{return this._caption;}
			set
			{
				// Setting the caption creates the UiPanel if it is missing, writes the panel's
				// Text, and then raises CaptionChanged.
				this._caption = value;
				this.UiPanel.Text = this._caption;
				
				if (CaptionChanged != null)
				{
					CaptionChanged(this, new EventArgs());
				}
			}
		}

		public string CaptionOnTab
		{
			// A null or empty tab caption falls back to the panel's Text. The setter also writes
			// to the group's Text when a group exists.
			get{return (this._captionOnTab==null || this._captionOnTab == String.Empty) ? this.UiPanel.Text : this._captionOnTab;}
			set
			{
				if (this.ParentContentGroup != null)
				{
					ParentContentGroup.Text = value;
				}
				this._captionOnTab = value;
			}
		}

		public System.Drawing.Icon IconOnTab
		{
			get
			{
				// With no tab icon set, the getter falls back to the panel's icon. That access can
				// create the panel.
				if (this._iconOnTab == null)
					return this.UiPanel.Icon;
				return this._iconOnTab;
			}
			set
			{
				if (this.ParentContentGroup != null)
				{
					ParentContentGroup.Icon = value;
				}
				this._iconOnTab = value;
			}
		}

		public string InfoText
		{
			get{return this.UiPanel.InfoText;}
			set{this.UiPanel.InfoText = value;}
		}

		[Browsable(false)]
		public UIPanel UiPanel
		{
			get
			{
				// Each access re-copies Icon, so the panel follows SetIconVisibility. On first
				// access the panel gets a new Guid Id, this control is placed in its inner
				// container, and that container is anchored on all four sides.
				if (this._uiPanel != null)
				{
					this._uiPanel.Icon = this.Icon;
					return this._uiPanel;
				}
				else
				{
					this._uiPanel = new UIPanel();
					this._uiPanel.Id = System.Guid.NewGuid();
					this._uiPanel.InnerContainer.Controls.Add(this);
                    _uiPanel.InnerContainer.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;

					this._uiPanel.Icon = this.Icon;
					return this._uiPanel;
				}
			}
		}

		public System.Drawing.Icon Icon
		{
			get{return this._icon;}
			set
			{
				this._icon = value;
				// Both copies are set, so SetIconVisibility(false) can clear the shown icon while
				// keeping this value for a later SetIconVisibility(true).
				this._hiddenIcon = value;
			}
		}

        /// <summary>
        /// Until this is assigned, the field holds Scrollable, the enum's first value, but
        /// AutoScroll is not changed until this setter or AdjustScroll runs.
        /// </summary>
        public ContentDockStyle DockStyle
        {
            get{return this._panelDockStyle;}
            set
            {
                this._panelDockStyle = value;
                //Adjust Panel...
                switch (value)
                {
                    case ContentDockStyle.Scrollable : 
                        {
                            this.AutoScroll = true;
                            break;
                        }
                    default : 
                        {
                            this.AutoScroll = false;
                            break;
                        }
                }
            
            }
           
        }
		#endregion
        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Name = "AbstractContent";
            this.Size = new System.Drawing.Size(360, 288);

        }
		#endregion

        /// <summary>
        /// Scrollable turns AutoScroll on, and Dockable turns it off.
        /// </summary>
        public enum ContentDockStyle {Scrollable, Dockable}


	}
}
