using System;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;

namespace PelveVia.Tests
{
	/// <summary>
	/// Shows a modal dialog and acts on it from a timer of the dialog's own message loop. A
	/// failure inside the action closes the dialog and is thrown again after it.
	/// </summary>
	public static class Dialogs
	{
		public static DialogResult ShowAndAct(Form form, Action<Form> act)
		{
			Exception failure = null;
			Timer timer = new Timer { Interval = 50 };
			timer.Tick += delegate
			{
				if (form.Visible)
				{
					timer.Stop();
					try
					{
						act(form);
					}
					catch (Exception ex)
					{
						failure = ex;
						form.Close();
					}
				}
			};
			timer.Start();
			DialogResult result;
			try
			{
				result = form.ShowDialog();
			}
			finally
			{
				timer.Dispose();
			}
			if (failure != null)
			{
				ExceptionDispatchInfo.Capture(failure).Throw();
			}
			return result;
		}

		public static T Find<T>(Control parent, string name) where T : Control
		{
			return (T)parent.Controls.Find(name, true)[0];
		}
	}
}
