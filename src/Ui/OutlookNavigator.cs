/*
 * A panel group whose optional static navigator sits in a fixed first panel. At most one dynamic
 * navigator's panel group follows it, and SetAbstractNavigator swaps that group. The static
 * panel's caption, icon and caption visibility follow the navigator's LayoutChanged event.
 * activeContent reads through FrameworkManager.GetInstance, so a manager must already be
 * constructed.
 */
using Janus.Windows.UI.Dock;
using System.Windows.Forms;

namespace PelveVia.Ui
{
    public class OutlookNavigator : UIPanelGroup
    {
        private AbstractStaticNavigator _abstractStaticNavigator;
        private UIPanel _parentPanel;

        internal OutlookNavigator(AbstractStaticNavigator staticNavigator)
        {
            _abstractStaticNavigator = staticNavigator;

            // With a null static navigator no panel is created, the dynamic slot becomes index 0,
            // and LayoutChanged is never subscribed.
            if (staticNavigator != null)
            {
                _parentPanel = new UIPanel();
                this.Panels.Add(_parentPanel);
                
                _parentPanel.InnerContainer.Controls.Add(staticNavigator);

                staticNavigator.Dock = System.Windows.Forms.DockStyle.Fill;
                _parentPanel.CaptionVisible = staticNavigator.JanusCaptionVisible;
                _parentPanel.Text = staticNavigator.Caption;
                _parentPanel.Icon = staticNavigator.Icon;
                staticNavigator.LayoutChanged += new AbstractStaticNavigator.LayoutChangedDelegate(staticNavigator_LayoutChanged);
            }
        }

        public AbstractStaticNavigator StaticNavigator { get { return _abstractStaticNavigator; } }

        protected AbstractContent activeContent
        {
            get { return FrameworkManager.GetInstance().ActiveContent; }
        }

        internal void SetAbstractNavigator(AbstractNavigator _navi)
        {
            // The dynamic slot comes after the static panel (index 1), or is first when there is
            // none (index 0).
            int startIndex = (_abstractStaticNavigator == null) ? 0 : 1;
            this.SuspendGroupLayout();
            if (this.Panels.Count > startIndex)
            {
                //if the panel already holds the same dynamic navigator, then do not change
                if (_navi != null && this.Panels[startIndex] == _navi.MainPanelGroup)
                {
                    // Layout was suspended above, so this early return must resume it.
                    this.ResumeGroupLayout();
                    return;
                }
                // Removes only the panel at startIndex; passing null clears the slot without
                // adding a replacement.
                this.Panels.RemoveAt(startIndex);
            }
            if (_navi != null)
            {
                this.Panels.Add(_navi.MainPanelGroup);
            }
            this.ResumeGroupLayout();
        }

        private void staticNavigator_LayoutChanged(object sender, LayoutChangedEventArgs e)
        {
            // The handler is attached only when _parentPanel was created, so this guard holds
            // anyway.
            if (_parentPanel != null)
            {
                _parentPanel.Text = e.Caption;
                _parentPanel.Icon = e.Icon;
                _parentPanel.CaptionVisible = e.CaptionVisible;
            }
        }
    }
}
