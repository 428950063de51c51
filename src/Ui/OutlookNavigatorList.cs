using Janus.Windows.UI.Dock;

namespace PelveVia.Ui
{
    /// <summary>
    /// Gives a read-only view of a panel collection, with items returned as OutlookNavigator either
    /// by position or by display text.
    /// </summary>
    public class OutlookNavigatorList
    {
        private UIPanelCollection _uiPanelCollection = null;
        public OutlookNavigatorList(UIPanelCollection uiPanelCollection)
        {
            _uiPanelCollection = uiPanelCollection;
        }
        public int Count
        {
            get
            {
                return _uiPanelCollection.Count;
            }
        }
        public OutlookNavigator this[int i]
        {
            get
            {
                // Casting throws InvalidCastException if the panel at that index is not an
                // OutlookNavigator.
                return (OutlookNavigator)_uiPanelCollection[i];
            }
        }

        public OutlookNavigator this[string outlookNavigatorName]
        {
            get
            {
                // The name is compared with Text using an exact, case-sensitive match. The first
                // matching panel is returned, and null is returned when none match.
                foreach (OutlookNavigator nav in _uiPanelCollection)
                    if (outlookNavigatorName == nav.Text)
                        return nav;
                return null;
            }
        }
    }
}
