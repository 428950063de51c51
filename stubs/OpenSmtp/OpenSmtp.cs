// Stand-in for the OpenSmtp.Mail library, which no registry serves, written from ErrorSending's
// calls. It hands the message on to System.Net.Mail: an HTML message with its attachments, sent
// to the given host and port, throwing when it cannot be sent.
using System.Collections.Generic;
using System.Net.Mail;
using System.Text;

namespace OpenSmtp.Mail
{
	public class EmailAddress
	{
		public EmailAddress(string address, string name)
		{
			Address = address;
			Name = name;
		}

		public string Address { get; }
		public string Name { get; }

		internal MailAddress ToMailAddress()
		{
			return new MailAddress(Address, Name);
		}
	}

	public class MailMessage
	{
		private readonly List<string> attachments = new List<string>();

		public MailMessage(EmailAddress from, EmailAddress to)
		{
			From = from;
			To = to;
		}

		public EmailAddress From { get; }
		public EmailAddress To { get; }
		public string Subject { get; set; }
		public string Charset { get; set; }
		public string HtmlBody { get; set; }

		/// <summary>
		/// Throws at once when the file does not exist.
		/// </summary>
		public void AddAttachment(string path)
		{
			if (!System.IO.File.Exists(path))
			{
				throw new System.IO.FileNotFoundException("Attachment not found.", path);
			}
			attachments.Add(path);
		}

		internal System.Net.Mail.MailMessage ToMailMessage()
		{
			Encoding encoding = Charset == null ? Encoding.UTF8 : Encoding.GetEncoding(Charset);
			System.Net.Mail.MailMessage message = new System.Net.Mail.MailMessage(From.ToMailAddress(), To.ToMailAddress());
			message.Subject = Subject;
			message.SubjectEncoding = encoding;
			message.Body = HtmlBody;
			message.BodyEncoding = encoding;
			message.IsBodyHtml = true;
			foreach (string path in attachments)
			{
				message.Attachments.Add(new Attachment(path));
			}
			return message;
		}
	}

	public class Smtp
	{
		private readonly string host;
		private readonly int port;

		public Smtp(string host, int port)
		{
			this.host = host;
			this.port = port;
		}

		/// <summary>Milliseconds; 0 means no limit.</summary>
		public int RecieveTimeout { get; set; }

		/// <summary>Milliseconds; 0 means no limit.</summary>
		public int SendTimeout { get; set; }

		public void SendMail(MailMessage message)
		{
			using (System.Net.Mail.MailMessage mail = message.ToMailMessage())
			using (SmtpClient client = new SmtpClient(host, port))
			{
				client.Timeout = RecieveTimeout == 0 || SendTimeout == 0 ? int.MaxValue : System.Math.Max(RecieveTimeout, SendTimeout);
				client.Send(mail);
			}
		}
	}
}
