/*
 * Shows a modal error report built from an exception and passes the user's description and contact
 * on to the ErrorSending dialog. The static Show methods build one form from shared static
 * settings. When enabled, they save a JPEG of the desktop to a temporary file before the form
 * appears, and they dispose the form when ShowDialog returns. A button toggles the details group
 * between a fixed compact height and a resizable expanded height, and the last expanded size is
 * kept in FormSize. ErrorMessageConfig keeps the contact text between runs in an XML file next to
 * the executable.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Runtime.InteropServices;


namespace PelveVia.ErrorHandling
{
    public partial class ErrorMessageBox : System.Windows.Forms.Form
    {
        /// <summary>
        /// Passes a null additional info to the three-argument overload.
        /// </summary>
        public static void Show(string title, Exception ex)
        {
            Show(title, null, ex);
        }

        /// <summary>
        /// ex must not be null, since its Message and StackTrace are read. The screenshot is taken
        /// before ShowDialog, so the image does not contain this form.
        /// </summary>
        public static void Show(string title, string additionalInfo, Exception ex)
        {            
            ErrorMessageBox form = new ErrorMessageBox();
            // A non-null static Contact replaces the contact that the constructor loaded from the
            // config file.
            if (Contact != null)
            {
                form.uiTextContact.Text = Contact;
            }
            form.message.BackColor = Color.FromArgb(112, 129, 153);
            // setColors assigns message.BackColor again from FormBackColor, so the static colors
            // decide its final look.
            form.setColors();
            form.title = title;            
            form.addtionalInfo = additionalInfo;
            
            if (IncludeScreenShot)
            {
                // Any capture failure is swallowed so the dialog still opens. tempFilePath may
                // then name a file that was never written.
                try
                {
                    // GetTempFileName creates an empty file and returns its path. The image goes
                    // to that path plus ".jpg", and OnClosing deletes both files.
                    form.tempFilePath = Path.GetTempFileName() + ".jpg";
                    form.captureScreen(form.tempFilePath, ImageFormat.Jpeg);
                }
                catch { }
            }
            form.Text = title;
            form.message.Text = ex.Message;
            form.uiDevMessage.Text = ex.Message + Environment.NewLine+ ex.StackTrace;            
            form.Height = heightSmall;
            form.exception = ex;
            string companyName = CompanyName ?? "Velletec Software";
            form.lbSendToTitle.Text = "Przekaż informacje o tym problemie firmie " + companyName + ".";
            if (WindowIcon != null)
            {
                form.Icon = WindowIcon;
            }
            // The dialog result is not read here; the form is disposed once the user closes it.
            form.ShowDialog();
            form.Dispose();
        }

        /// <summary>
        /// Changes the colors used by every later Show call; existing forms keep theirs.
        /// </summary>
        public static void ResetColors()
        {
            FormBackColor = Color.FromArgb(112, 129, 153);
            FormForeColor = Color.White;
        }


        #region Fields

        public static EventHandler AdditionalInfoRequest;
        public static string From;

        public static string SmtpServer = "smtp.mailhost.example";
        public static int SmtpPort = 25;

        /// <summary>
        /// These static settings are shared by every form that Show creates and are read when Show
        /// runs or when Send is pressed.
        /// </summary>
        public static Color FormBackColor = Color.FromArgb(230, 235, 235); 
        public static Color FormForeColor = Color.FromKnownColor( KnownColor.ControlText);
        
        public static string CompanyName = "Velletec Software";
        public static Icon WindowIcon = null;

        public static string Contact = null;
        public static string GlobalProjectId = null;
        public static bool IncludeScreenShot = true;

        private static string destinationEmail = "bugs@bugreports.example";

        
        /// <summary>
        /// heightBig is the minimum height with details shown; heightSmall is both minimum and
        /// maximum height while details are hidden.
        /// </summary>
        private static int heightBig = 440;
        private static int heightSmall = 352;

        /// <summary>
        /// True while the details group is hidden, meaning the next toggle will show it.
        /// </summary>
        private bool showDetails;
        private string title;
        private string addtionalInfo;
        private Exception exception;

        #endregion

        /// <summary>
        /// FormSize is captured from the designer size before showHideDetails collapses the form,
        /// so the first expansion restores the designer height.
        /// </summary>
        private ErrorMessageBox()
        {
            InitializeComponent();
            FormSize = this.Size;
            showHideDetails();
            this.uiTextContact.Text = loadContact();
        }

        /// <summary>
        /// Setting DialogResult ends the modal loop, which closes the form.
        /// </summary>
        private void uiCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
        }

        private void uiShowDetails_Click(object sender, EventArgs e)
        {
            showHideDetails();
        }

        private void uiSend_Click(object sender, EventArgs e)
        {


            // The contact is saved before sending, so it is kept even if sending fails or is
            // cancelled. A config file that cannot be written does not stop the sending.
            saveContact(uiTextContact.Text);
            ErrorSending frm = new ErrorSending(title, addtionalInfo, tempFilePath, 
                exception, uiCusMessage.Text, uiTextContact.Text, SmtpServer, SmtpPort, destinationEmail,
                FormBackColor, FormForeColor, GlobalProjectId);            

            DialogResult result = frm.ShowDialog();
            frm.Dispose();
            // Only an OK result closes this box; otherwise it stays open so the user can send
            // again or cancel.
            if (result == DialogResult.OK)
            {
                Close();
            }
        }

        public static string DestinationEmail
        {
            get { return ErrorMessageBox.destinationEmail; }
            set { ErrorMessageBox.destinationEmail = value; }
        }

        /// <summary>
        /// Records the size only while details are visible, so compact-mode resizes never overwrite
        /// the remembered expanded height.
        /// </summary>
        private void ErrorMessageBox_SizeChanged(object sender, EventArgs e)
        {
            if (!showDetails)
            {
                FormSize = this.Size;
            }
        }

        private string tempFilePath = null;

        /// <summary>
        /// When no screenshot was taken, tempFilePath is null and File.Delete throws, which the
        /// catch swallows. A failure on the first delete also skips the second.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            try
            {
                System.IO.File.Delete(tempFilePath);
                System.IO.File.Delete(tempFilePath.Replace(".jpg", ""));
            }
            catch { }

        }

        /// <summary>
        /// Null or empty text saves nothing, so the previously saved contact stays. Only access and
        /// IO errors are swallowed here.
        /// </summary>
        private void saveContact(string text)
        {
            if (text != null && text.Length > 0)
            {
                try
                {
                    new ErrorMessageConfig() { Contact = text }.SaveConfig();
                }
                catch (UnauthorizedAccessException)
                {
                    // A folder the user may not write keeps the earlier saved contact.
                }
                catch (IOException)
                {
                }
            }
        }

        /// <summary>
        /// Any failure, including a missing file on first run, yields an empty contact.
        /// </summary>
        private string loadContact()
        {
            try
            {
                ErrorMessageConfig config = ErrorMessageConfig.LoadConfig();
                return config.Contact;
            }
            catch
            {
                return String.Empty;
            }
        }

        private Size FormSize;

        private void showHideDetails()
        {
            this.SizeChanged -= new EventHandler(ErrorMessageBox_SizeChanged);

            if (!showDetails)
            {
                uiShowDetails.Text = "Szczegóły >>";
                showDetails = true;

                uiGroupDetails.Visible = false;
                this.MinimumSize = new Size(536, heightSmall);
                this.MaximumSize = new Size(1024, heightSmall);
                this.Height = heightSmall;
            }
            else
            {
                uiShowDetails.Text = "Szczegóły <<";
                showDetails = false;
                uiGroupDetails.Visible = true;
                this.MinimumSize = new Size(536, heightBig);
                this.MaximumSize = new Size(0, 0);
                this.Height = FormSize.Height;
                this.uiTextContact.Focus();
            }
            this.SizeChanged += new EventHandler(ErrorMessageBox_SizeChanged);
        }

        /// <summary>
        /// Only top-level controls are walked, so controls inside the group boxes keep their
        /// colors. Labels get the background color, and every top-level control gets the text
        /// color.
        /// </summary>
        private void setColors()
        {
            this.BackColor = FormBackColor;
            message.BackColor = FormBackColor;
            message.ForeColor = FormForeColor;

            foreach (Control c in Controls)
            {
                if (c is Label)
                {
                    c.BackColor = FormBackColor;
                }
                c.ForeColor = FormForeColor;
            }
        }

        /// <summary>
        /// GetDeviceCaps indexes for the device width and height in pixels, and the BitBlt raster
        /// operation that copies the source unchanged.
        /// </summary>
        internal const int HORZRES = 8;
        internal const int VERTRES = 10;
        internal const int SRCCOPY = 0x00CC0020;


        /// <summary>
        /// Copies the desktop window's device context into a compatible bitmap selected into a
        /// memory DC. It saves that bitmap to fileName and then frees all three GDI resources.
        /// </summary>
        private void captureScreen(string fileName, ImageFormat imageFormat)
        {
            int hDC = User32.GetWindowDC(User32.GetDesktopWindow());
            int hMemDC = GDI32.CreateCompatibleDC(hDC);
            int w = GDI32.GetDeviceCaps(hDC, HORZRES);
            int h = GDI32.GetDeviceCaps(hDC, VERTRES);
            int hBitmap = GDI32.CreateCompatibleBitmap(hDC,
                                            w,
                                            h);
            GDI32.SelectObject(hMemDC, hBitmap);
            GDI32.BitBlt(hMemDC, 0, 0, w, h, hDC, 0, 0, SRCCOPY);
            SaveImageAs(hBitmap, fileName, imageFormat);
            Cleanup(hBitmap, hDC, hMemDC);
        }

        /// <summary>
        /// The memory DC is deleted before the bitmap, so the bitmap is no longer selected into a
        /// DC when DeleteObject frees it.
        /// </summary>
        private void Cleanup(int hBitmap, int hdcSrc, int hdcDest)
        {
            User32.ReleaseDC(User32.GetDesktopWindow(), hdcSrc);
            GDI32.DeleteDC(hdcDest);
            GDI32.DeleteObject(hBitmap);
        }

        /// <summary>
        /// FromHbitmap makes a GDI+ image from the handle without taking ownership of it. The GDI
        /// bitmap is freed later in Cleanup.
        /// </summary>
        private void SaveImageAs(int hBitmap, string fileName, ImageFormat imageFormat)
        {
            Image b = Image.FromHbitmap(new IntPtr(hBitmap));
            Image b2 = new Bitmap(b, b.Width, b.Height);
            b2.Save(fileName, imageFormat);
            b2.Dispose();
            b.Dispose();
        }
    }

    /// <summary>
    /// P/Invoke declarations that pass GDI handles as int.
    /// </summary>
    internal class GDI32
    {
        [DllImport("GDI32.dll")]
        public static extern bool BitBlt(int hdcDest, int nXDest, int nYDest, int nWidth,
                                         int nHeight, int hdcSrc, int nXSrc,
                                         int nYSrc, int dwRop);
        [DllImport("GDI32.dll")]
        public static extern int CreateCompatibleBitmap(int hdc, int nWidth,
                                                        int nHeight);
        [DllImport("GDI32.dll")]
        public static extern int CreateCompatibleDC(int hdc);

        [DllImport("GDI32.dll")]
        public static extern bool DeleteDC(int hdc);

        [DllImport("GDI32.dll")]
        public static extern bool DeleteObject(int hObject);

        [DllImport("GDI32.dll")]
        public static extern int GetDeviceCaps(int hdc, int nIndex);
        [DllImport("GDI32.dll")]
        public static extern int SelectObject(int hdc, int hgdiobj);


    }

    internal class User32
    {
        [DllImport("user32.dll")]
        public static extern int GetForegroundWindow();
        [DllImport("User32.dll")]
        public static extern int GetDesktopWindow();
        [DllImport("User32.dll")]
        public static extern int GetWindowDC(int hWnd);
        [DllImport("User32.dll")]
        public static extern int ReleaseDC(int hWnd, int hDC);
    }

    /// <summary>
    /// Serialized with XmlSerializer; its public Contact field is the only stored value.
    /// </summary>
    public class ErrorMessageConfig
    {
        public string Contact;

        /// <summary>
        /// The file sits in the application's startup folder.
        /// </summary>
        private static string _path = Application.StartupPath + "\\ErrorMessageConfig.cnf";

        /// <summary>
        /// Throws when the file is missing or unreadable; the reader is closed in every case.
        /// </summary>
        public static ErrorMessageConfig LoadConfig()
        {
            System.IO.StreamReader sr = null;
            try
            {
                sr = new System.IO.StreamReader(_path);
                System.Xml.Serialization.XmlSerializer xs = new System.Xml.Serialization.XmlSerializer(typeof(ErrorMessageConfig));
                return (ErrorMessageConfig)xs.Deserialize(sr.BaseStream);
            }
            finally
            {
                if (sr != null)
                {
                    sr.Close();
                }
            }
        }

        public void SaveConfig()
        {
            System.Xml.XmlTextWriter xw = null;
            try
            {
                // Creates or overwrites the file, written as UTF-8.
                xw = new System.Xml.XmlTextWriter(_path, System.Text.UTF8Encoding.UTF8);
                System.Xml.Serialization.XmlSerializer xs = new System.Xml.Serialization.XmlSerializer(typeof(ErrorMessageConfig));
                xs.Serialize(xw, this);
            }
            finally
            {
                if (xw != null)
                {
                    xw.Close();
                }
            }
        }
    }
}
