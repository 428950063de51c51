/*
 * Provides the ContentContainer's events and the stack of AbstractContent that the rest of the
 * class pushes, pops and peeks. The changed and closed raisers call SetActiveOnNavigator first and
 * then notify subscribers. ContentContainerCreated is static, so a single subscription hears every
 * container that is constructed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using Janus.Windows.UI.Dock;

namespace PelveVia.Ui
{
	/// <summary>
	/// Summary description for ContentContainer.
	/// </summary>
	internal partial class ContentContainer : UIPanelGroup
	{

        public static event EventHandler ContentContainerCreated;

        public event EventHandler ContentContainerChaged;

        public event EventHandler ContentContainerClosed;

        /// <summary>
        /// A non-generic Stack, so every read casts to AbstractContent. The top item is the most
        /// recently added content.
        /// </summary>
        private Stack _contentStack = new Stack();

        protected void OnContentContainerCreated()
        {
            if (ContentContainerCreated != null)
                ContentContainerCreated(this, new EventArgs());
        }

        protected void OnContentContainerClosed()
        {
            SetActiveOnNavigator();

            if (ContentContainerClosed != null)
                ContentContainerClosed(this, new EventArgs());
        }

        protected void OnContentContainerChanged()
        {
            SetActiveOnNavigator();

            if (ContentContainerChaged != null)
                ContentContainerChaged(this, new EventArgs());
        }

        /// <summary>
        /// Oddaje obiekt UiPanel ostatniego obiektu typu AbstractContent. 
        /// </summary>
        private UIPanel _lastAbstractContent
        {
            get
            {
                // Peek throws InvalidOperationException on an empty stack, so callers must check
                // the count first.
                return ((AbstractContent)_contentStack.Peek()).UiPanel;
            }
        }
	}
}
