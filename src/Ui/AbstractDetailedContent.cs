/*
 * Content page that carries an edit state and the Guid of the element it shows. Setting
 * ContentState calls the virtual onStateChanged hook with the old and new state before storing the
 * new one, so subclasses can react to the switch.
 */
using System;
namespace PelveVia.Ui
{
	public class AbstractDetailedContent : AbstractContent
	{
		public enum DetailedContentState {View, Edit, New, Archive};

		#region komponenty
		private System.ComponentModel.Container components = null;
		#endregion

		#region zmienne
		private DetailedContentState _contentState;
		protected Guid elementId;
		#endregion

		public AbstractDetailedContent():base()
		{
			InitializeComponent();
		}

		public AbstractDetailedContent(AbstractContent parentContent):base(parentContent)
		{
			InitializeComponent();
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

		public AbstractDetailedContent(Guid elementId, AbstractContent parentContent):base(parentContent)
		{
			InitializeComponent();
			// Only this constructor sets elementId; the others leave it as Guid.Empty.
			this.elementId = elementId;
		}

		public DetailedContentState ContentState
		{
			get { return _contentState; }
			set 
			{ 
				// The hook runs before the field is updated, even when the value is unchanged, so
				// inside it ContentState still returns the old state.
				onStateChanged(this._contentState, value);
				this._contentState = value; 
			}
		}

	
		protected virtual void onStateChanged(DetailedContentState oldState, DetailedContentState currentState)
		{
		
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			// 
			// AbstractDetailedContent
			// 
			this.Name = "AbstractDetailedContent";

		}
		#endregion



	}
}
