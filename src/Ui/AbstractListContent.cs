/*
 * List page whose ListContentState tells view mode from single or multiple selection. Setting the
 * state first passes the old and new value to the virtual onStateChanged hook, and only then
 * stores it.
 */
namespace PelveVia.Ui
{
	public class AbstractListContent : AbstractContent
	{
		public enum ListContentState {View, SimpleSelect, MultiSelect};

		#region komponenty
		private System.ComponentModel.Container components = null;
		#endregion

		#region zmienne
		private ListContentState _contentState;
		#endregion

		/// <summary>
		/// The base parameterless constructor runs implicitly, so the list starts with no parent.
		/// </summary>
		public AbstractListContent()
		{
			InitializeComponent();
		}

		public AbstractListContent(AbstractContent parentContent):base(parentContent)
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

		public ListContentState ContentState
		{
			get { return _contentState; }
			set 
			{ 
				// Inside the hook ContentState still returns the old state, and the hook runs even
				// when the value is unchanged.
				onStateChanged(this._contentState, value);
				this._contentState = value; 
			}
		}

		protected virtual void onStateChanged(ListContentState oldState, ListContentState currentState)
		{
		
		}

		#region Component Designer generated code

		private void InitializeComponent()
		{
			
		}
		#endregion
	}
}
