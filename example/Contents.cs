using System.Windows.Forms;
using PelveVia.Ui;

namespace PelveVia.Example
{
	/// <summary>
	/// Start content of module A: opens a child content in the same tab.
	/// </summary>
	public class StartContent : AbstractContent
	{
		public StartContent()
		{
			Caption = "Lista";
			NavigatorClass = typeof(ExampleNavigator).FullName;
			Button open = new Button { Text = "Otwórz szczegóły", Left = 12, Top = 12, Width = 160 };
			// Each click builds a new DetailContent with this content as its parent.
			open.Click += delegate { new DetailContent(this).Show(); };
			Controls.Add(open);
		}
	}

	/// <summary>
	/// Child content: it passes its parent to the base constructor, unlike the start contents,
	/// which use the parameterless one.
	/// </summary>
	public class DetailContent : AbstractContent
	{
		public DetailContent(AbstractContent parentContent) : base(parentContent)
		{
			Caption = "Szczegóły";
			Button close = new Button { Text = "Zamknij", Left = 12, Top = 12, Width = 160 };
			close.Click += delegate { Close("zamknięte"); };
			Controls.Add(close);
		}
	}

	/// <summary>
	/// Start content of module B, which has no navigators.
	/// </summary>
	public class SecondContent : AbstractContent
	{
		/// <summary>
		/// Sets no NavigatorClass, in line with module B having no navigators.
		/// </summary>
		public SecondContent()
		{
			Caption = "Moduł B";
			Controls.Add(new Label { Text = "Strona startowa modułu B", Left = 12, Top = 12, Width = 240 });
		}
	}

	public class ExampleNavigator : AbstractNavigator
	{
		public ExampleNavigator()
		{
			TopPanelCaption = "Filtry";
			BottomPanelCaption = "Akcje";
		}
	}

	public class ExampleStaticNavigator : AbstractStaticNavigator
	{
		public ExampleStaticNavigator()
		{
			Caption = "Nawigator modułu A";
			CaptionVisible = true;
		}
	}

	public class ExampleContextNavigator : AbstractContextNavigator
	{
		public ExampleContextNavigator()
		{
			Caption = "Kontekst";
			Controls.Add(new Label { Text = "Panel kontekstowy", Left = 8, Top = 8, Width = 140 });
		}
	}
}
