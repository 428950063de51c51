using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Janus.Windows.UI;
using Janus.Windows.UI.Dock;

namespace PelveVia.Ui
{
	/// <summary>
	/// Summary description for ContentContainer.
	/// </summary>
	internal partial class ContentContainer : UIPanelGroup
	{
        private System.ComponentModel.IContainer components = null;

        public ContentContainer()
		{
            // This call is required by the Windows.Forms Designer.
			InitializeComponent();
            // With no splitter, collapsed earlier panels sit flush above the active one.
            SplitterSize = 0;

            // Raised from the constructor, so static handlers see a container with no content and
            // no parent yet.
            OnContentContainerCreated();
        }
		
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

        /// <summary>
        /// Closes contents from the top until closeUntil remain. A successful Close() must pop the
        /// stack, or this loop never ends. The first refusal stops the loop and leaves the contents
        /// below it open. A closeUntil of Count or more closes nothing and returns true.
        /// </summary>
        public bool CloseEntirePath(int closeUntil)
        {
            while (_contentStack.Count > closeUntil)
            {
                if (!((AbstractContent)_contentStack.Peek()).Close())
                    return false;
            }
            return true;
        }

        public bool CloseEntirePath()
        {
            return CloseEntirePath(0);
        }

        public AbstractContent LastAbstractContent
        {
            get
            {
                if (_contentStack.Count > 0)
                    return (AbstractContent)_contentStack.Peek();
                else
                    return null;
            }
        }

        public int Count
        {
            get
            {
                return _contentStack.Count;
            }
        }

        public string ActiveContentCaption
        {
            get
            {
                if (_contentStack.Count > 0)
                    return ((AbstractContent)_contentStack.Peek()).Caption;
                else
                    return "";
            }
        }

        public AbstractNavigator ActiveNavigator
        {
            get
            {
                if (_contentStack.Count > 0)
                    return ((AbstractContent)_contentStack.Peek()).Navigator;
                else
                    return null;
            }
        }



        /// <summary>
        /// Dodaje obiekt AbstractContent do komórki ContentContainer. Wszystkie pozostałe komórki
        /// sa ukrywane a te które były ukryte wyświetlane. Znaczy to że nie sposób przeglądać jednocześnie
        /// więcej niż jeden AbstractContent.
        /// </summary>
        /// <param name="newContent">Nowy AbstractContent do dodania.</param>
        public void AddContent(AbstractContent newContent)
        {
            SuspendGroupLayout();

            // The first content always shows its caption bar; later ones follow ShowCaptions. The
            // previous content is deactivated before the push, because LastAbstractContent would
            // then return the new one.
            if (Count != 0)
            {
                if (ShowCaptions)
                    newContent.UiPanel.CaptionVisible = InheritableBoolean.True;
                else
                    newContent.UiPanel.CaptionVisible = InheritableBoolean.False;
            }
            else
            {
                newContent.UiPanel.CaptionVisible = InheritableBoolean.True;
            }

            // Ustawienie nieaktywności ostatniego, właśnie wywoływanego AbstractContent
            if (LastAbstractContent != null)
                LastAbstractContent.Active = false;

            // Dodanie do do stosu AbstractContent
            _contentStack.Push(newContent);

            // Zablokowanie layotu
            newContent.SuspendLayout();
            // Poprawienie layotu
            newContent.AdjustScroll();
            newContent.UiPanel.CreateControl();
            // Dodanie do kontrolki AbstractContentContainer
            Panels.Add(newContent.UiPanel);
            // Zrobienie active
            newContent.Focus();
            // Only the panel directly beneath the new one collapses; earlier ones were collapsed
            // when they were beneath.
            if (Panels.Count > 1)
                closeContent((UIPanel)Panels[Panels.Count - 2]);

            // Close buttons appear only when the first content is added.
            if (_contentStack.Count == 1)
            {
                CloseButtonVisible = InheritableBoolean.True;
                Panels[0].CloseButtonVisible = InheritableBoolean.True;
            }

            // An icon-less content keeps the previous tab icon. The changed event below fires
            // while layout is still suspended and before the content becomes active.
            this.Text = newContent.CaptionOnTab;
            if (newContent.IconOnTab != null)
                Icon = newContent.IconOnTab;

            // Wołanie Eventu
            OnContentContainerChanged();
            newContent.ResumeLayout();

            // Przywraca layout
            ResumeGroupLayout();

            // Ustawienie Caption lub tytułu wlaściwego panelu
            SetCaption();

            //wpiecie się do delegata, gdy content zmieni caption to wyświetla go z powrotem na belce
            newContent.CaptionChanged += new EventHandler(Content_CaptionChanged);

            // The CaptionChanged handler above is attached on every call, so adding the same
            // content twice subscribes it twice. Active is set last, once layout and captions are
            // settled.
            newContent.Active = true;
        }


        /// <summary>
        /// Zwraca panel w którym znajduje się aktywny AbstractContext
        /// </summary>
        public UIPanelGroup ActiveOutlookNavigatorPanel
        {
            get
            {
                if (_contentStack.Count > 0)
                    return ((AbstractContent)_contentStack.Peek()).OutlookNavigatorPanel;
                else
                    return null;
            }
        }



        /// <summary>
        /// Usuwa podany obiekt AbstractContent z ContentContainer. Ponowne udostępnie na wyświetlenie jest
        /// jeżeli wymagana jest nadrzędność aktualna.
        /// W razie gdy w stosie nie był żaden inny AbstractContent a usuwany był ostatnim to AbstractContent
        /// pozostaje dla ContentContainer będzie także powodowało zamknięcia względem ContentContainer.
        /// </summary>
        /// <param name="oldContent">AbstractContent do usunięcia.</param>
        public void RemoveContent(AbstractContent oldContent)
        {
            // Assumes oldContent is the topmost panel. The panel at Count - 2 is restored as the
            // one beneath it: reopened if it was closed, otherwise re-enabled with its height cap
            // lifted.
            if (Panels.Count > 1)
            {
                if (Panels[Panels.Count - 2].Closed == true)
                    Panels[Panels.Count - 2].Closed = false;
                else
                {
                    ((UIPanel)Panels[Panels.Count - 2]).InnerContainer.Enabled = true;
                    ((UIPanel)Panels[Panels.Count - 2]).MaximumSize = new Size(-1, -1);
                    if (!((UIPanel)Panels[Panels.Count - 2]).Visible)
                        ((UIPanel)Panels[Panels.Count - 2]).Visible = true;
                }
            }

            // Ustawienie usuwanego content na nieaktywny
            oldContent.Active = false;

            // Usunięcie z kontrolki
            Panels.Remove(oldContent.UiPanel);

            // Removal works with a new delegate because delegates compare equal by target and
            // method.
            oldContent.CaptionChanged -= new EventHandler(Content_CaptionChanged);

            // Usunięcie z stosu
            if (_contentStack.Count > 0)
                _contentStack.Pop();

            // The pop above always removes the top, whichever content was passed.
            if (_contentStack.Count > 0)
            {
                _lastAbstractContent.Focus();
                // Ustawienie Caption lub tytułu wlaściwego panelu
                SetCaption();
                this.Text = ((AbstractContent)_contentStack.Peek()).CaptionOnTab;
                // Unlike AddContent, a null icon is assigned here too.
                Icon = ((AbstractContent)_contentStack.Peek()).IconOnTab;

                OnContentContainerChanged();

                LastAbstractContent.Active = true;
            }
            else
                OnContentContainerClosed();
        }

        public bool ContainContent(AbstractContent content)
        {
            return _contentStack.Contains(content);
        }




        /// <summary>
        /// Ustawia ostatnio używanego nawigatory w OutlookNavigatorList na aktywny
        /// </summary>
        public void SetActiveOnNavigator()
        {
            // FrameworkManager's Panels[0] must be a UIPanelGroup whose selected panel is an
            // OutlookNavigator, or the casts below throw.
            if (ActiveOutlookNavigatorPanel != null)
                ((UIPanelGroup)FrameworkManager.GetInstance().Panels[0]).SelectedPanel = ActiveOutlookNavigatorPanel;
            if (((UIPanelGroup)FrameworkManager.GetInstance().Panels[0]).SelectedPanel != null)
                ((OutlookNavigator)((UIPanelGroup)FrameworkManager.GetInstance().Panels[0]).SelectedPanel).SetAbstractNavigator(ActiveNavigator);
        }

        public bool ShowCaptions
        {
            get
            {
                return showCaptions;
            }
            set
            {
                showCaptions = value;
            }
        }
        private bool showCaptions = true;

        /// <summary>
        /// Zwraca wysokość belki tytułowej panelu lub 0, gdy belka nie jest widoczna
        /// </summary>
        private int getCaptionHeight(UIPanel panel)
        {
            int captionHeight = 0;
            // A CaptionHeight of -1 inherits the default height. For example, a default of 23
            // gives 22, both at -1 give 22, and an explicit 25 gives 24. A hidden bar gives 0.
            if (panel.CaptionHeight == -1 && panel.CaptionVisible != InheritableBoolean.False)
            {
                if (FrameworkManager.GetInstance().DefaultPanelSettings.CaptionHeight != -1)
                    captionHeight = FrameworkManager.GetInstance().DefaultPanelSettings.CaptionHeight - 1;
                else
                    captionHeight = 22;
            }
            else if (panel.CaptionVisible != InheritableBoolean.False)
                captionHeight = panel.CaptionHeight - 1;
            return captionHeight;
        }

        /// <summary>
        /// Zwija panel do samej belki tytułowej lub zamyka go, gdy belka nie jest widoczna
        /// </summary>
        private void closeContent(UIPanel panelGroup)
        {
            // Balances the resume below, so the caller's own suspend still holds.
            SuspendGroupLayout();
            int captionHeight = getCaptionHeight(panelGroup);
            // Setting both the minimum and maximum to the caption height pins the panel to its
            // bar. Disabling the inner container stops the hidden controls from taking input.
            if (captionHeight != 0)
            {
                panelGroup.Icon = null;
                panelGroup.MinimumSize = new Size(-1, captionHeight);
                panelGroup.MaximumSize = new Size(-1, captionHeight);
                panelGroup.Height = captionHeight;
                panelGroup.InnerContainer.Enabled = false;
            }
            else
                panelGroup.Closed = true;
            ResumeGroupLayout();
        }

        private void InitializeComponent()
        {
            this.Name = "PanelContainer";
            this.Size = new System.Drawing.Size(400, 416);
        }

        /// <summary>
        /// Gdy tytuły nie są wyświetlane, składa tytuł pierwszego panelu ze wszystkich otwartych AbstractContent
        /// </summary>
        private void SetCaption()
        {
            // Applies only when captions are hidden. ToArray yields the top first and each older
            // caption is prepended, so a stack A,B,C (C on top) gives "A" + separator + "B" +
            // separator + "C". Empty captions are skipped. The icon ends as that of the lowest
            // content that has one.
            if (!ShowCaptions && Count > 0)
            {
                Panels[0].Text = "";
                object[] contents = _contentStack.ToArray();
                System.Drawing.Icon icon = null;
                foreach (AbstractContent content in contents)
                {
                    if (Panels[0].Text != "" && content.Caption != "")
                        Panels[0].Text = content.Caption + AbstractMainForm.CaptionSeparator + Panels[0].Text;
                    else if (Panels[0].Text == "")
                        Panels[0].Text = content.Caption;
                    if (content.Icon != null)
                        icon = content.Icon;
                }
                Panels[0].Icon = icon;
            }
        }

        private void Content_CaptionChanged(object sender, EventArgs e)
        {
            SetCaption();
        }
    }
}
