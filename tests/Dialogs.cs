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

namespace PelveVia.Tests
{
	using System.Collections.Generic;
	using System.Reflection;

	/// <summary>
	/// Answers, in order, the message boxes shown on this thread while it lives, and keeps their
	/// texts. Under Mono a message box is a MessageBoxForm that holds its text in msgbox_text.
	/// </summary>
	public sealed class MessageBoxes : IDisposable
	{
		private readonly Timer timer = new Timer { Interval = 50 };
		private readonly Queue<DialogResult> answers;
		public readonly List<string> Texts = new List<string>();

		public MessageBoxes(params DialogResult[] answers)
		{
			this.answers = new Queue<DialogResult>(answers);
			timer.Tick += delegate
			{
				foreach (Form form in Application.OpenForms)
				{
					if (form.GetType().Name == "MessageBoxForm" && form.Visible && form.DialogResult == DialogResult.None)
					{
						Texts.Add((string)form.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form));
						form.DialogResult = this.answers.Count > 0 ? this.answers.Dequeue() : DialogResult.OK;
						break;
					}
				}
			};
			timer.Start();
		}

		public void Dispose()
		{
			timer.Dispose();
		}
	}
}
