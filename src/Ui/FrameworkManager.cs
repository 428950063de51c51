/*
 * A UIPanelManager subclass that records itself as the instance returned by GetInstance and loads
 * a saved layout from the application's startup folder when constructed. It shows content as tabs
 * in the panel group at index 2. ShowContent copies the caption setting into the content, then
 * adds and selects the content's parent container and wires its close event. Closing a container
 * selects the tab before it and removes it. ActiveContent reads the last content of the selected
 * container.
 */
using System;
using System.Collections.Generic;
using Janus.Windows.UI.Dock;
using Janus.Windows.UI;
using System.IO;
using System.Windows.Forms;

namespace PelveVia.Ui
{
	public class FrameworkManager : UIPanelManager
	{
        private bool _isLayoutLoaded = false;
        /// <summary>
        /// Holds the most recently constructed manager; GetInstance returns null until a
        /// constructor has run.
        /// </summary>
        private static FrameworkManager frameworkManager;
        public static FrameworkManager GetInstance() { return frameworkManager; }
        private bool _tabPageChanging;
        string _defaultLayoutSettingsFile = "frameworkLayout.settings";

        /// <summary>
        /// Copied into each content only when it is shown, so changing it later leaves tabs already
        /// shown unchanged.
        /// </summary>
        private bool showCaptions = true;

		public FrameworkManager()
		{
            frameworkManager = this;

            LoadLayoutFile( );
        }


        public void ShowContent(AbstractContent newContent)
        {
            newContent.ShowCaptionInPath = this.showCaptions;
            showContainer(newContent.ParentContentGroup);
        }

        public bool ShowCaptions
        {
            get { return showCaptions; }
            set { showCaptions = value; }
        }

        public bool IsLayoutLoaded
        {
            get
            {
                return _isLayoutLoaded;
            }
        }

        public string DefaultLayoutSettingsFile { get { return _defaultLayoutSettingsFile; } set { _defaultLayoutSettingsFile = value; } }

        public void LoadLayoutFile()
        {
            // A null file name skips loading, and IsLayoutLoaded stays false.
            if (_defaultLayoutSettingsFile != null)
            {
                LoadLayoutFile(_defaultLayoutSettingsFile);
            }
        }

        public void LoadLayoutFile(string name)
        {
            // The name is resolved against the startup folder, e.g. "frameworkLayout.settings"
            // becomes StartupPath\frameworkLayout.settings. If the file is missing, nothing
            // happens.
            FileInfo fi = new FileInfo(Application.StartupPath + "\\" + name);
            if (fi.Exists)
            {
                FileStream fdesktop = null;
                // Any exception while opening or loading is swallowed, so the flag is set only
                // when base.LoadLayoutFile returns normally. The finally block closes the stream
                // in both cases.
                try
                {
                    fdesktop = new FileStream(fi.FullName, FileMode.Open);
                    base.LoadLayoutFile(fdesktop);
                    _isLayoutLoaded = true;
                }
                catch (Exception)
                {
                }
                finally
                {
                    if (fdesktop != null) fdesktop.Close();
                }
            }
        }

        private UIPanelGroup connectedContainer
        {
            // Needs at least three panels, with the third a UIPanelGroup; otherwise the index or
            // the cast throws.
            get { return (UIPanelGroup)this.Panels[2]; }
        }

        internal bool TabPageChanging { get { return _tabPageChanging; } set { _tabPageChanging = value; } }

        internal void showContainer(ContentContainer contentContainer)
        {
            if (contentContainer != null)
            {
                contentContainer.Closed = false;
                // The suspend and resume calls wrap the add and select, so the group lays out
                // once.
                connectedContainer.SuspendLayout();
                connectedContainer.Panels.Add(contentContainer);
                connectedContainer.SelectedPanel = contentContainer;
                // Every content shown in the container comes here, so the handler is attached once only.
                contentContainer.ContentContainerClosed -= new EventHandler(contentContainerClosed);
                contentContainer.ContentContainerClosed += new EventHandler(contentContainerClosed);
                connectedContainer.ResumeLayout();
                contentContainer.SetActiveOnNavigator();
            }
        }

        public AbstractContent ActiveContent
        {
            get
            {
                // The cast relies on every panel in the group being a ContentContainer, as
                // showContainer adds them.
                if (this.connectedContainer.SelectedPanel != null)
                {
                    return ((ContentContainer)connectedContainer.SelectedPanel).LastAbstractContent;
                }

                return null;
            }
        }

        private void contentContainerClosed(object sender, EventArgs e)
        {
            // Closing index 3 selects index 2. For index 0, or -1 when the sender is not in the
            // group, the selection is left to the group before removal.
            int index = this.connectedContainer.Panels.IndexOf((ContentContainer)sender);
            if (index > 0)
            {
                index--;

                this.connectedContainer.SelectedPanel = this.connectedContainer.Panels[index];
            }
            this.connectedContainer.Panels.Remove((ContentContainer)sender);
        }
    }

}
