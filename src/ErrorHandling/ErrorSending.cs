/*
 * Shows a small, always-on-top status window that mails an HTML error report about a given
 * exception over SMTP one second after it loads, then closes itself with a dialog result. The
 * constructor stores the report data and shrinks the window so that only the status label shows.
 * ErrorSending_Load starts a one-shot timer whose tick calls sendMail on the UI thread. sendMail
 * builds the body in the shared htmlBody buffer, calling beginBody, the add* helpers and endBody
 * in that order, attaches the screenshot if it can, and sends. The static error flag carries the
 * outcome to endTimer_Tick, which sets DialogResult to OK on success or No on failure after three
 * or six seconds.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.Text;
using OpenSmtp.Mail;
namespace PelveVia.ErrorHandling
{
	/// <summary>
	/// Summary description for ErrorSending.
	/// </summary>
	internal class ErrorSending : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		//zmienne z konstruktora wysylania wiadomosci
		private string title;
		/// <summary>
		/// Screenshot file to attach. sendMail sets it to null when attaching fails, so the report
		/// then says no screenshot was included.
		/// </summary>
		private string jpgPath;
		private Exception _ex;
		private string additionalInfo;
		private string cusMessage;
		private string contact;
		private System.Windows.Forms.Label label1;
		/// <summary>
		/// One-shot delay before sending. It is stopped on its first tick, so the report is sent
		/// once.
		/// </summary>
		private System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
		/// <summary>
		/// Closes the window once the outcome has been on screen for a while. Its interval is set
		/// in showEndTimer.
		/// </summary>
		private System.Windows.Forms.Timer endTimer = new System.Windows.Forms.Timer();
		//czy nastapil blad
		private static bool error;
		//zmienne do wysylania wiadomosci
		private string smtpServer;
		private int smtpPort;
		private string email;
		/// <summary>
		/// Report HTML built up by beginBody, the add* helpers and endBody. It is only appended to
		/// and never cleared.
		/// </summary>
		private StringBuilder htmlBody = new StringBuilder();
	
		/// <summary>
		/// Optional id added to the tracker link. It is skipped when null or empty.
		/// </summary>
		private string globalId;
		private Janus.Windows.EditControls.UIGroupBox uiExceptionDetailsGroup;
		private Janus.Windows.GridEX.EditControls.EditBox uiExceptionDetails;

		public ErrorSending(string title, string additionalInfo, string jpgPath, 
			Exception ex, string cusMessage, string contact, string smtpServer, int smtpPort, string email,
			Color backColor,Color foreColor,string globalId)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// These are set after InitializeComponent, so they override the designer colors.
			BackColor=backColor;
			label1.BackColor=backColor;
			label1.ForeColor=foreColor;
			this.title=title;
			this.cusMessage=cusMessage;
			this.contact=contact;
			this.additionalInfo=additionalInfo;
			this.jpgPath=jpgPath;
			this._ex=ex;
			this.smtpServer=smtpServer;
			this.smtpPort = smtpPort;
			this.email = email;
			this.globalId=globalId;
			// A height of 50 leaves the details group, placed at y=49, almost fully hidden.
			// sendMail enlarges the window to 120 on failure to reveal it.
			ClientSize = new Size(ClientSize.Width,50);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.label1 = new System.Windows.Forms.Label();
            this.uiExceptionDetailsGroup = new Janus.Windows.EditControls.UIGroupBox();
            this.uiExceptionDetails = new Janus.Windows.GridEX.EditControls.EditBox();
            ((System.ComponentModel.ISupportInitialize)(this.uiExceptionDetailsGroup)).BeginInit();
            this.uiExceptionDetailsGroup.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.label1.Location = new System.Drawing.Point(8, 8);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(308, 24);
            this.label1.TabIndex = 2;
            this.label1.Text = "Trwa wysyłanie wiadomości - proszę czekać...";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // uiExceptionDetailsGroup
            // 
            this.uiExceptionDetailsGroup.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.uiExceptionDetailsGroup.Controls.Add(this.uiExceptionDetails);
            this.uiExceptionDetailsGroup.Location = new System.Drawing.Point(0, 49);
            this.uiExceptionDetailsGroup.Name = "uiExceptionDetailsGroup";
            this.uiExceptionDetailsGroup.Size = new System.Drawing.Size(323, 68);
            this.uiExceptionDetailsGroup.TabIndex = 17;
            this.uiExceptionDetailsGroup.Text = " Sczegóły błędu";
            this.uiExceptionDetailsGroup.VisualStyle = Janus.Windows.UI.Dock.PanelVisualStyle.Office2003;
            // 
            // uiExceptionDetails
            // 
            this.uiExceptionDetails.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.uiExceptionDetails.Location = new System.Drawing.Point(6, 19);
            this.uiExceptionDetails.Multiline = true;
            this.uiExceptionDetails.Name = "uiExceptionDetails";
            this.uiExceptionDetails.ReadOnly = true;
            this.uiExceptionDetails.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.uiExceptionDetails.Size = new System.Drawing.Size(311, 43);
            this.uiExceptionDetails.TabIndex = 1;
            this.uiExceptionDetails.TextAlignment = Janus.Windows.GridEX.TextAlignment.Near;
            // 
            // ErrorSending
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(230)), ((System.Byte)(235)), ((System.Byte)(235)));
            this.ClientSize = new System.Drawing.Size(324, 120);
            this.ControlBox = false;
            this.Controls.Add(this.uiExceptionDetailsGroup);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ErrorSending";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Status";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.ErrorSending_Load);
            ((System.ComponentModel.ISupportInitialize)(this.uiExceptionDetailsGroup)).EndInit();
            this.uiExceptionDetailsGroup.ResumeLayout(false);
            this.uiExceptionDetailsGroup.PerformLayout();
            this.ResumeLayout(false);
        }
		#endregion

		private void ErrorSending_Load(object sender, System.EventArgs e)
		{
			// The one-second delay lets the window appear before sendMail runs. sendMail runs on
			// the UI thread and blocks it until SMTP finishes.
			timer.Interval = 1000;
			timer.Tick += new EventHandler(timer_Tick);
			timer.Start();
			// Paints the status text now, before the blocking send starts.
			Refresh();
		}

		private void timer_Tick(object sender, System.EventArgs e)
		{
			timer.Stop();
			// error is static and shared by every instance. The value set here is what
			// endTimer_Tick reads to pick the result.
			error = !sendMail();
			// Only the success text is set here. The failure text and details are filled in by
			// sendMail's catch.
			if(!error)
			{
				label1.Text="Informacja o błędach została wysłana.";
			}
			// On failure the window stays up for 6 seconds so the error text can be read. On
			// success it closes after 3.
			showEndTimer(error ? 6 : 3);
		}

		private void endTimer_Tick(object sender, System.EventArgs e)
		{
			endTimer.Stop();
			if(error)
			{
				// Setting DialogResult on a form shown with ShowDialog closes it. The caller gets
				// No on failure and OK on success.
				DialogResult=System.Windows.Forms.DialogResult.No;
			}
			else 
			{
				DialogResult=System.Windows.Forms.DialogResult.OK;
			}
		}

		private void showEndTimer(int s)
		{		
			endTimer.Tick += new EventHandler(endTimer_Tick);
			// The interval is in milliseconds, so s=3 gives 3000.
			endTimer.Interval=s*1000;
			endTimer.Start();
		}

		/// <summary>
		/// Builds the plain-text summary used in the tracker link: the optional additional info,
		/// then the exception message and stack trace. If _ex is null, reading it throws, and the
		/// catch returns whatever was built so far, for example only the additional info.
		/// </summary>
		private string buildMessage()
		{
			string result = string.Empty;
			try
			{
				if(additionalInfo!=null)
				{
                    result = result + additionalInfo + ". ";
				}
                result = result + "Komunikat błędu: " + _ex.Message;
                result = result + ". StackTrace: " + _ex.StackTrace;
            }
            catch { }
			return result;
		}

		/// <summary>
		/// Returns only the opening anchor tag. beginBody writes the link text and the closing tag
		/// after it. Each call makes a fresh upper-case GUID as the id, and every parameter value
		/// goes through urlEncode.
		/// </summary>
		private string buildLink()
		{
			StringBuilder link=new StringBuilder();
			link.Append(@"<a href=""http://bugs.tracker.example\tasks\add_custom.php?id=");
			Guid guid=Guid.NewGuid();
			string stringGuid=guid.ToString().ToUpper();
            link.Append(stringGuid);
			link.Append("&appName=");
			link.Append(urlEncode(Application.ProductName));
			link.Append("&msg=");
			link.Append(urlEncode(buildMessage()));
           
			if(globalId!=null && globalId!=string.Empty)
			{
				link.Append("&globalId=");
				link.Append(urlEncode(globalId));
			}
			link.Append("\">");
			return link.ToString();
		}


		/// <summary>
		/// Writes the style sheet and the heading row with the tracker link, then opens the main
		/// table. Rows added afterwards go inside that table until endBody closes it, so this must
		/// run before any add* call.
		/// </summary>
		private void beginBody()
		{
			htmlBody.Append("<style>"
				+"a{font-family: Verdana; font-size: 8pt; text-decoration:none}"
				+".tab{font-family:Verdana;font-size:10pt;}"
				+".c1{background-color: #E9E9E9;}"
				+".c2{font-weight:bold}"
				+"body{background-color: #FEFEFE;font-family:Verdana;font-size:10pt;}"
				+".header{font-weight:bold}"
				+"</style>\r\n"
				+@"<table width=""100%"" cellspacing=0 cellpadding=0><tr>"
				+@"<td><h2>Raport o błędach</h2></td>"
				+@"<td align=""right"" valign=""top"">" + "\r\n"
				+ buildLink() + "\r\n"
				+ @"&raquo; Dodaj do NetOffice</a></td></tr></table>"
				+@"<table class=""tab"" border=""0"" width=""100%"" id=""table1"" cellspacing=""0"" cellpadding=""5"">"
				);
		}
		private void addBodyTitle(string title)
		{
			htmlBody.Append(@"<thead><td colspan=2 class=""header"" style=""height: 40; border-bottom: 1px solid #C0C0C0; padding-top: 0"">" 
				+ title.ToString() + @"</td></thead>"
				+"\r\n");
		}
		/// <summary>
		/// Adds a label/value row whose value cell has class c2, which the style sheet makes bold.
		/// The content is inserted as HTML, and addException relies on that to pass markup.
		/// </summary>
		private void addBodyElement(string title, string content)
		{
			htmlBody.Append(@"<tr><td valign=""top"" nowrap class=""c1"">" 
				+ title + ":</td>"
				+ @"<td class=""c2"" width=""100%"">" 
				+ content + "</td></tr>"
				+ Environment.NewLine);
		}
		/// <summary>
		/// Adds the same kind of row without the bold class. Stack traces use it.
		/// </summary>
		private void addThinBodyElement(string title, string content)
		{
			htmlBody.Append(@"<tr><td valign=""top"" nowrap class=""c1"">" 
				+ title + ":</td>"
				+ @"<td width=""100%"">" 
				+ content + "</td></tr>"
				+ Environment.NewLine);
		}
		/// <summary>
		/// Adds a row with an empty label cell. Stack traces of inner exceptions use it.
		/// </summary>
		private void addThinBodyElement(string content)
		{
			htmlBody.Append(@"<tr><td valign=""top"" nowrap class=""c1"">&nbsp;</td>"
				+ @"<td width=""100%"">" 
				+ content + "</td></tr>"
				+ Environment.NewLine);
		}
		private void endBody()
		{
			htmlBody.Append("</table>");
		}

		private string urlEncode(string url)
		{
			// Entries pair by index with replaced_char. '%' comes first so that the percent signs
			// inserted by later replacements are not escaped again. For example, "a b%" becomes "a
			// b%25" and then "a%20b%25". Characters not listed, including letters and digits, pass
			// through unchanged.
			char[] escaped_char = new char[]{
                '%',' ','!','\"','#','$',		// %00h - %24h
                '&','\'','(',')','*','+',',',	// %26h - %2Ch 
                '-', '.', '/',					// %2Dh - %2Fh
                '{', '|', '}', '~', '€',		// %7Bh - %80h
                '[', '\\', ']', '^', '_', '`',	// %5Bh - %60h
                ':',';','<','=','>','?','@'		// %3A - %40
            };

			string[] replaced_char = new string[]{
                "%25","%20","%21","%22","%23","%24",
                "%26","%27","%28","%29","%2a","%2b","%2c",
                "%2d", "%2e", "%2f",
                "%7b", "%7c", "%7d", "%7e", "%80",
                "%5b", "%5c", "%5d", "%5e", "%5f", "%60",
                "%3a", "%3b", "%3c", "%3d", "%3e", "%3f", "%40"
            };

			StringBuilder sb = new StringBuilder(url);

			for (int i = 0; i < escaped_char.Length; i++)
			{
				sb.Replace(escaped_char[i].ToString(),replaced_char[i]);
			}
			return sb.ToString();
		}

		/// <summary>
		/// Writes two rows: the chain of exception types and the chain of messages. Each inner
		/// exception starts a new line with four more spaces of indent. Intermediate inner
		/// exceptions get a gray marker and the innermost gets a red one. For example, ex→I1→I2
		/// shows I1 gray at 4 spaces and I2 red at 8.
		/// </summary>
		private void addException(Exception ex)
		{
			StringBuilder msg = new StringBuilder();
			StringBuilder type = new StringBuilder();
			StringBuilder sep = new StringBuilder();
			sep.Append(@"<br>");
			msg.Append(ex.Message);
			type.Append(ex.GetType().Namespace.ToString() + "." + ex.GetType().Name.ToString());
			Exception inner = ex;
			string flag = "gray";
			while(inner.InnerException!=null)
			{
				sep.Append(@"&nbsp;&nbsp;&nbsp;&nbsp;");
				inner = inner.InnerException;
				if(inner.InnerException==null)
					flag = "red";
				msg.Append(@"" + sep.ToString() + "<font color="+flag+">&rsaquo;</font>&nbsp;" + inner.Message);
				type.Append(sep.ToString() + "<font color="+flag+">&rsaquo;</font>&nbsp;" + inner.GetType().Namespace.ToString() + "." + inner.GetType().Name.ToString());
			}
			addBodyElement("Klasa wyjątku", type.ToString());
			addBodyElement("Opis błędu", msg.ToString());		
		}

		/// <summary>
		/// Metoda do wysylania błędów na mail ver. 1.1
		/// </summary>
		/// <returns></returns>
		private bool sendMail()
		{		
			try
			{
				EmailAddress adr = new EmailAddress(email, "Bug system");
				//tworzenie wiadomosci
				MailMessage msg=new MailMessage(new EmailAddress("bugs@bugreports.example", "Bug user"), adr);
				//ustawianie wiadomosci
				msg.Subject = "[BUG " + Application.ProductName + "] - " +  title;
				msg.Charset = "UTF-8";

				//dodawanie wymaganego screena
				if(jpgPath!=null)
				{
					try
					{
						msg.AddAttachment(jpgPath);
					}
					catch
					{
						// The send still goes ahead, and the report states that no screenshot is
						// attached.
						jpgPath=null;
					}
				}
                
				//Dodawanie wiadomosci... tabelka znaczy
				beginBody();

				addBodyTitle("Środowisko");
				addBodyElement("System operacyjny", Environment.OSVersion.ToString());
				addBodyElement("Framework",Environment.Version.ToString());
				addBodyElement("Użytkownik",Environment.UserName.ToString());
				addBodyElement("Nazwa maszyny", Environment.MachineName.ToString());
				
				addBodyTitle("Aplikacja");
				addBodyElement("Nazwa", Application.ProductName);
				addBodyElement("Wersja", Application.ProductVersion);
				if(additionalInfo!=null)
				{
					addBodyElement("Informacje dodatkowe", additionalInfo);
				}
				// The section heading is written only when at least one of the three user fields
				// below will be written.
				if(ErrorMessageBox.From != null || (contact != null && contact!=string.Empty) || (cusMessage !=null && cusMessage!=string.Empty))
				{
					addBodyTitle("Informacje o użytkowniku");
				}
				if(ErrorMessageBox.From != null)
				{
					addBodyElement("Firma / instytucja", ErrorMessageBox.From);
				}
				if(contact!=null && contact!=string.Empty)
				{
					addBodyElement("Osoba kontaktowa", contact);
				}
				if(cusMessage!=null && cusMessage!=string.Empty)
				{
					addBodyElement("Opis użytkownika", cusMessage);
				}
				addBodyTitle("Wyjątek");
				addException(_ex);
				addStackTrace(_ex);
				addBodyTitle("Screenshot");
				if(jpgPath==null)
				{
					addBodyElement("Informacja", "Nie został dołączony");
				}
				endBody();
				
				msg.HtmlBody += htmlBody.ToString();
				Smtp smtp = new Smtp(smtpServer, smtpPort); 
				smtp.RecieveTimeout = 0;
				smtp.SendTimeout = 0;
				smtp.SendMail(msg);
				return true;
			}
			catch(Exception ex)
			{
				label1.Text="Nie można wysłać wiadomości o problemie do producenta.";
				uiExceptionDetails.Text = ex.ToString();
				ClientSize = new Size(ClientSize.Width,120);
				return false;
			}
		}

		/// <summary>
		/// Walks the InnerException chain recursively. The outermost exception gets a labelled row
		/// and inner ones get unlabelled rows. An exception with no stack trace adds nothing, but
		/// its inner exceptions are still visited.
		/// </summary>
		private void addStackTrace(Exception ex)
		{
			if(ex != null)
			{
				if(ex.StackTrace!=null)
				{
					if(ex==_ex)
					{
						addThinBodyElement("Stack trace", getStackTrace(ex));
					}
					else
					{
						addThinBodyElement(getStackTrace(ex));
					}
				}
				addStackTrace(ex.InnerException);
			}
		}

		/// <summary>
		/// Splits the trace on "at ", so each frame becomes one fragment. Fragment i is indented by
		/// i spaces and marked red when i ≤ 1, gray after that. For example, "   at A.B()" and "
		/// at C.D()" on two lines split into a blank piece, "A.B()" and "C.D()". The blank piece is
		/// skipped, A.B gets red with one space and C.D gets gray with two.
		/// </summary>
		private string getStackTrace(Exception ex)
		{
			StringBuilder result = new StringBuilder();
			string stackTrace = ex.StackTrace.Replace(Environment.NewLine,"<BR>");
			System.Text.RegularExpressions.Regex reg = new System.Text.RegularExpressions.Regex("at ");
			string[] lines = reg.Split(stackTrace);
			for(int i=0;i<lines.Length;i++)
			{
				if(lines[i].Trim().Length!=0)
				{
					result.Append("<table cellpadding=0 cellspacing=0 class=\"tab\" border=0><tr><td valign=top>\r\n");
					for(int j=0;j<i;j++)
					{
						result.Append("&nbsp;");
					}
					if(i>1)
						result.Append("<b><font color=gray>&rsaquo;</font></b>&nbsp;\r\n");
					else
						result.Append("<b><font color=red>&rsaquo;</font></b>&nbsp;\r\n");
					
					result.Append("</td><td>");
					
					// A frame that carries source info is split at " in ". The method part is
					// bolded, and the file part becomes a link on a second row.
					if(lines[i].IndexOf(" in ")>0)
					{
						string fileLine = lines[i].Substring(lines[i].IndexOf(" in "));
						lines[i]=lines[i].Substring(0,lines[i].IndexOf(" in "));
						result.Append(boldMethodName(lines[i]));
						result.Append("</td></tr><tr><td></td><td>");
						result.Append(buildFileLink(fileLine));
						result.Append("\r\n");
					}
					else
					{
						result.Append(boldMethodName(lines[i]));
						result.Append("\r\n");
					}
					
					result.Append("</td></tr></table>\r\n");
				}
			}
			return result.ToString();
		}

		private string buildFileLink(string str)
		{
			int start = str.IndexOf("in ") + 3;
			int end = str.IndexOf(":line");
			// Mono writes a frame's place as "in file:42" or "in <module id>:0", without ":line".
			if (end < 0)
			{
				end = str.LastIndexOf(':');
			}
			
			StringBuilder file = new StringBuilder();
			file.Append("w <i>");
			file.Append("<a class=\"tab\" href=\"file://");
			file.Append(	str.Substring( start, (end - start) ) +"\">");
			file.Append(	str.Substring( start, (end - start) ) +"</a></i>");
			file.Append(	str.Substring( end ) );
			return file.ToString();
		}
		/// <summary>
		/// This method bolds full path to method in stackTrace's line.
		/// </summary>
		/// <param name="stackLine">StackTrace line</param>
		/// <returns>String with bolded method name</returns>
		private string boldMethodName(string stackLine)
		{
			try
			{
				// "PelveVia.Foo.Bar(Int32 x)" becomes "PelveVia.Foo.<b>Bar</b>(Int32 x)". A line
				// without a parenthesis throws, and the exception text is returned in place of the
				// line.
				int parenthesis = stackLine.IndexOf("(");
				int dot = stackLine.Substring(0, parenthesis).LastIndexOf(".");
				StringBuilder line = new StringBuilder();
				line.Append(stackLine.Substring(0,dot+1));
				line.Append("<b>");
				line.Append(stackLine.Substring(dot+1, parenthesis-dot-1));
				line.Append("</b>");
				line.Append(stackLine.Substring(parenthesis));
				return line.ToString();
			}
			catch(Exception ex){return ex.ToString();};
		}
	}
}
