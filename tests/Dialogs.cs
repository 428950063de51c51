using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;

namespace PelveVia.Tests
{
	/// <summary>
	/// Acts once on each visible form that matches, from a timer of this thread's message loops,
	/// so that a test can answer the dialogs its calls open. A failure inside the action closes
	/// that form and is thrown again by Dispose.
	/// </summary>
	public class Watcher : IDisposable
	{
		private readonly Timer timer = new Timer { Interval = 50 };
		private readonly HashSet<Form> handled = new HashSet<Form>();
		private Exception failure;

		public Watcher(Func<Form, bool> match, Action<Form> act)
		{
			timer.Tick += delegate
			{
				foreach (Form form in Application.OpenForms)
				{
					if (form.Visible && !handled.Contains(form) && match(form))
					{
						handled.Add(form);
						try
						{
							act(form);
						}
						catch (Exception ex)
						{
							failure = failure ?? ex;
							form.Close();
						}
						break;
					}
				}
			};
			timer.Start();
		}

		public virtual void Dispose()
		{
			timer.Dispose();
			if (failure != null)
			{
				ExceptionDispatchInfo.Capture(failure).Throw();
			}
		}
	}

	/// <summary>
	/// Answers, in order, the message boxes shown while it lives (OK when no answer is left), and
	/// keeps their texts. Under Mono a message box is a MessageBoxForm that holds its text in
	/// msgbox_text.
	/// </summary>
	public sealed class MessageBoxes : Watcher
	{
		public readonly List<string> Texts;

		public MessageBoxes(params DialogResult[] answers) : this(new Queue<DialogResult>(answers), new List<string>())
		{
		}

		private MessageBoxes(Queue<DialogResult> answers, List<string> texts) : base(f => f.GetType().Name == "MessageBoxForm", f =>
		{
			texts.Add((string)f.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(f));
			f.DialogResult = answers.Count > 0 ? answers.Dequeue() : DialogResult.OK;
		})
		{
			Texts = texts;
		}
	}

	public static class Dialogs
	{
		/// <summary>
		/// Shows a modal dialog and acts on it once it is visible.
		/// </summary>
		public static DialogResult ShowAndAct(Form form, Action<Form> act)
		{
			using (new Watcher(f => f == form, act))
			{
				return form.ShowDialog();
			}
		}

		public static T Find<T>(Control parent, string name) where T : Control
		{
			return (T)parent.Controls.Find(name, true)[0];
		}
	}
}
