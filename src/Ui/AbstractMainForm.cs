/*
 * Hosts the framework's main window: a left tabbed navigator group, a right context panel and a
 * central document group of content tabs, all docked by a FrameworkManager. Each navigator is
 * bound, through panelObjects, to a content type found by class name; selecting it finds or
 * creates that content and shows it. Selection changes on both groups feed each other, so a shared
 * FrameworkManager.TabPageChanging flag and temporary handler removal keep one change from
 * re-triggering the other. Static settings route unhandled UI-thread exceptions to a message box,
 * a database table or an Errors.log trace file, optionally with a screenshot. Freeze and unfreeze
 * overlay a captured bitmap on the window.
 */
using Janus.Windows.Common;
using Janus.Windows.GridEX;
using Janus.Windows.UI.Dock;
using PelveVia.ErrorHandling;
using PelveVia.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;

namespace PelveVia.Ui
{
	public class AbstractMainForm : Form
	{
		private static AbstractMainForm mainForm;

		private Janus.Windows.UI.StatusBar.UIStatusBar _uiStatusBar;

		private PictureBox _uiTmpFreezerPicture;

		private AbstractContextNavigator abstractContextNavigator;

		private Control imageSource;

		private FreezingTransformationType freezType;

		/// <summary>
		/// Hides Form.IsMdiContainer. When true, the content group docks to the top and its height
		/// is recomputed by SetContentHeight on every size or location change. When false, it fills
		/// again and those handlers are removed.
		/// </summary>
		public new bool IsMdiContainer
		{
			get
			{
				return base.IsMdiContainer;
			}
			set
			{
				base.IsMdiContainer = value;
				if (IsMdiContainer)
				{
					_uiContentPanel.DockStyle = PanelDockStyle.Top;
					_uiNaviPanel.SizeChanged += _uiNaviPanel_SizeChanged;
					_uiContentPanel.SizeChanged += _uiContentPanel_SizeChanged;
					_uiContentPanel.LocationChanged += _uiContentPanel_LocationChanged;
					base.SizeChanged += AbstractMainForm_SizeChanged;
				}
				else
				{
					_uiContentPanel.DockStyle = PanelDockStyle.Fill;
					_uiNaviPanel.SizeChanged -= _uiNaviPanel_SizeChanged;
					_uiContentPanel.SizeChanged -= _uiContentPanel_SizeChanged;
					_uiContentPanel.LocationChanged -= _uiContentPanel_LocationChanged;
					base.SizeChanged -= AbstractMainForm_SizeChanged;
				}
			}
		}

		/// <summary>
		/// Read only in the constructor, so it must be set before a form is created to decide
		/// whether that form handles Application.ThreadException.
		/// </summary>
		public static bool ConnectToThreadException
		{
			get;
			set;
		} = true;


		/// <summary>
		/// Maps each registered OutlookNavigator to the content Type shown as its startup page.
		/// Navigators whose class name was not resolved have no entry.
		/// </summary>
		protected Hashtable panelObjects = new Hashtable();

		private FrameworkManager uiManager;

		private Janus.Windows.UI.Dock.UIPanelGroup _uiNaviPanel;

		private Janus.Windows.UI.Dock.UIPanelGroup _uiContentPanel;

		private Janus.Windows.UI.Dock.UIPanel _uiContextPanel;

		private Janus.Windows.UI.Dock.UIPanelInnerContainer _uiContextPanelContainer;

		private static bool _logScreenShots = false;

		/// <summary>
		/// When true, setTabVisibility closes content tabs that belong to any navigator other than
		/// the selected one.
		/// </summary>
		private bool _showTabsOnlyInCurrentOutlookNavigator;

		private static bool _showErrorMessageBoxexStatic = true;

		private static bool _logErrorsToDataBaseStatic = false;

		private static string _connectionStringToLogDatabase = "";

		private static string _logDataBaseName = "";

		private static string _binaryDataLogField = "";

		/// <summary>
		/// Column name for a fresh Guid in database error rows. It is converted with ToString and
		/// skipped when null.
		/// </summary>
		private static object _idLogFieldName = null;

		private static string _captionSeparator = "->";

		private System.ComponentModel.IContainer components;

		/// <summary>
		/// The content last reported through CurrentContentChanged, compared by reference so that
		/// the event fires only on a real change.
		/// </summary>
		private object _lastCurrentContent;

		/// <summary>
		/// Raw GDI block copy, used by freeze to copy the client area of a control into a bitmap.
		/// </summary>
		[DllImport("gdi32.dll", EntryPoint = "BitBlt")]
		public static extern bool BitBlt(IntPtr hdcDest, int nXDest, int nYDest, int nWidth, int nHeight, IntPtr hdcSrc, int nXSrc, int nYSrc, int dwRop);

		/// <summary>
		/// The static MainForm is set to the most recently constructed instance. Handlers on the
		/// static AbstractContent events are hooked only outside design mode and are removed in
		/// Dispose.
		/// </summary>
		public AbstractMainForm()
		{
			InitializeComponent();
			Load += AbstractMainForm_Load;
			_uiStatusBar.Visible = false;
			if (ConnectToThreadException)
			{
				Application.ThreadException += Application_ThreadException;
			}
			if (!base.DesignMode)
			{
				_uiNaviPanel.MouseDown += _uiNaviPanel_MouseDown;
				_uiNaviPanel.MouseUp += _uiNaviPanel_MouseUp;
				_uiNaviPanel.SelectedPanelChanged += _uiNaviPanel_SelectedPanelChanged;
				_uiContentPanel.SelectedPanelChanged += _uiContentPanel_SelectedPanelChanged;
				AbstractContent.ContentShowed += AbstractContent_ContentShowed;
				AbstractContent.ContentClosed += AbstractContent_ContentClosed;
			}
			mainForm = this;
			base.Closing += AbstractMainForm_Closing;
			ContentPanel.ControlAdded += ContentPanel_ControlAdded;
		}

		/// <summary>
		/// The visual style manager must be assigned before the form loads; otherwise the form's
		/// controls are not registered with it.
		/// </summary>
		private void AbstractMainForm_Load(object sender, EventArgs e)
		{
			if (VisualStyleManager != null)
			{
				VisualStyleManager.AddControl(this, true);
			}
		}

		public static AbstractMainForm MainForm
		{
			get
			{
				return mainForm;
			}
		}

		public UIPanelGroup NaviPanel
		{
			get
			{
				return _uiNaviPanel;
			}
		}

		public UIPanelGroup ContentPanel
		{
			get
			{
				return _uiContentPanel;
			}
		}

		public UIPanel ContextPanel
		{
			get
			{
				return _uiContextPanel;
			}
		}

		/// <summary>
		/// Setting replaces everything in the context panel with the given navigator, docks it to
		/// fill, and copies its icon to the panel. A null value is not guarded.
		/// </summary>
		public AbstractContextNavigator AbstractContextNavigator
		{
			get
			{
				return abstractContextNavigator;
			}
			set
			{
				abstractContextNavigator = value;
				_uiContextPanel.InnerContainer.Controls.Clear();
				_uiContextPanel.InnerContainer.Controls.Add(abstractContextNavigator);
				_uiContextPanel.Icon = abstractContextNavigator.Icon;
				abstractContextNavigator.Dock = DockStyle.Fill;
				abstractContextNavigator.UIPanel = _uiContextPanel;
			}
		}

		/// <summary>
		/// Removes the handlers on static events so they stop holding this form alive and firing
		/// after disposal.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			if (disposing)
			{
				Application.ThreadException -= Application_ThreadException;
				AbstractContent.ContentShowed -= AbstractContent_ContentShowed;
				AbstractContent.ContentClosed -= AbstractContent_ContentClosed;
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Runs on the UI thread through Invoke and reads imageSource and freezType, which the
		/// overload sets just before. It copies the source's client area into a bitmap with BitBlt
		/// and then places the visible PictureBox over it. The source's screen rectangle is
		/// converted to its top-level control's client coordinates. Any exception is swallowed,
		/// leaving the wait cursor on.
		/// </summary>
		private void freeze()
		{
			try
			{
				this.Cursor = Cursors.WaitCursor;
				Graphics graphics = imageSource.CreateGraphics();
				Bitmap bitmap = new Bitmap(imageSource.ClientRectangle.Width, imageSource.ClientRectangle.Height, graphics);
				Graphics graphics2 = Graphics.FromImage(bitmap);
				IntPtr hdc = graphics.GetHdc();
				IntPtr hdc2 = graphics2.GetHdc();
				BitBlt(hdc2, 0, 0, imageSource.ClientRectangle.Width, imageSource.ClientRectangle.Height, hdc, 0, 0, ErrorMessageBox.SRCCOPY);
				graphics.ReleaseHdc(hdc);
				graphics2.ReleaseHdc(hdc2);
				// grayScale changes the bitmap in place, so the overlay shows the converted image.
				if (freezType == FreezingTransformationType.GrayScale)
				{
					grayScale(bitmap);
				}
				Rectangle screenRectangle = imageSource.RectangleToScreen(imageSource.ClientRectangle);
				Rectangle rect = imageSource.TopLevelControl.RectangleToClient(screenRectangle);
				_uiTmpFreezerPicture.Location = rect.Location;
				_uiTmpFreezerPicture.Size = new Size(imageSource.ClientRectangle.Width, imageSource.ClientRectangle.Height);
				_uiTmpFreezerPicture.Image = bitmap;
				_uiTmpFreezerPicture.Visible = true;
				_uiTmpFreezerPicture.Refresh();
				graphics.Dispose();
				graphics2.Dispose();
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Stores the target and mode in fields because MethodInvoker takes no arguments, then
		/// marshals the capture to the UI thread.
		/// </summary>
		private void freeze(Control imageSource, FreezingTransformationType freezType)
		{
			this.imageSource = imageSource;
			this.freezType = freezType;
			Invoke(new MethodInvoker(freeze));
		}

		public void FreezeAll(FreezingTransformationType freezType)
		{
			freeze(this, freezType);
		}

		/// <summary>
		/// Does nothing when no content tab is selected.
		/// </summary>
		public void FreezeCurrentContent(FreezingTransformationType freezType)
		{
			if (CurrentContent != null)
			{
				freeze(CurrentContent, freezType);
			}
		}

		/// <summary>
		/// Draws the bitmap onto itself through a colour matrix that sets R, G and B each to 0.3R +
		/// 0.59G + 0.11B, leaving alpha unchanged. For example, a pixel (200, 100, 50) becomes 60 +
		/// 59 + 5.5 = about 124 in every channel.
		/// </summary>
		private void grayScale(Bitmap img)
		{
			ColorMatrix newColorMatrix = new ColorMatrix(new float[6][]
			{
				new float[5]
				{
					0.3f,
					0.3f,
					0.3f,
					0f,
					0f
				},
				new float[5]
				{
					0.59f,
					0.59f,
					0.59f,
					0f,
					0f
				},
				new float[5]
				{
					0.11f,
					0.11f,
					0.11f,
					0f,
					0f
				},
				new float[6]
				{
					0f,
					0f,
					0f,
					1f,
					0f,
					0f
				},
				new float[6]
				{
					0f,
					0f,
					0f,
					0f,
					1f,
					0f
				},
				new float[6]
				{
					0f,
					0f,
					0f,
					0f,
					0f,
					1f
				}
			});
			ImageAttributes imageAttributes = new ImageAttributes();
			imageAttributes.SetColorMatrix(newColorMatrix);
			Graphics graphics = Graphics.FromImage(img);
			graphics.DrawImage(img, new Rectangle(0, 0, img.Width, img.Height), 0, 0, img.Width, img.Height, GraphicsUnit.Pixel, imageAttributes);
			graphics.Dispose();
		}

		/// <summary>
		/// Hides the overlay, frees its bitmap and restores the default cursor. If nothing was
		/// frozen, the null Image throws and the exception is swallowed.
		/// </summary>
		private void unfreezeMainPanel()
		{
			try
			{
				_uiTmpFreezerPicture.Visible = false;
				_uiTmpFreezerPicture.Image.Dispose();
				_uiTmpFreezerPicture.Image = null;
				this.Cursor = Cursors.Default;
			}
			catch (Exception)
			{
			}
		}

		public void UnfreezeMainPanel()
		{
			Invoke(new MethodInvoker(unfreezeMainPanel));
		}

		/// <summary>
		/// Captures the whole desktop at the resolution reported by GetDeviceCaps and copies it
		/// into a managed Bitmap before the GDI handles are released. The result is scaled to a
		/// fixed 640x480, which ignores the aspect ratio, saved as GIF and turned into Base64. That
		/// string is passed through Symmetric.EncryptData, and the result becomes the Dump text of
		/// an error record.
		/// </summary>
		public static string getScreenShot()
		{
			int windowDC = User32.GetWindowDC(User32.GetDesktopWindow());
			int hdc = GDI32.CreateCompatibleDC(windowDC);
			int hGdiObj = GDI32.CreateCompatibleBitmap(windowDC, GDI32.GetDeviceCaps(windowDC, ErrorMessageBox.HORZRES), GDI32.GetDeviceCaps(windowDC, ErrorMessageBox.VERTRES));
			GDI32.SelectObject(hdc, hGdiObj);
			GDI32.BitBlt(hdc, 0, 0, GDI32.GetDeviceCaps(windowDC, ErrorMessageBox.HORZRES), GDI32.GetDeviceCaps(windowDC, ErrorMessageBox.VERTRES), windowDC, 0, 0, ErrorMessageBox.SRCCOPY);
			Image image = Image.FromHbitmap(new IntPtr(hGdiObj));
			Bitmap bitmap = new Bitmap(image, image.Width, image.Height);
			image.Dispose();
			Cleanup(hGdiObj, windowDC, hdc);
			MemoryStream memoryStream = new MemoryStream();
			Bitmap small = new Bitmap(bitmap, 640, 480);
			small.Save(memoryStream, ImageFormat.Gif);
			small.Dispose();
			bitmap.Dispose();
			byte[] inArray = memoryStream.ToArray();
			memoryStream.Dispose();
			return Symmetric.EncryptData("CHANGEME", Convert.ToBase64String(inArray));
		}

		/// <summary>
		/// Releases the desktop window DC, deletes the memory DC, then deletes the bitmap handle
		/// created by getScreenShot.
		/// </summary>
		private static void Cleanup(int hBitmap, int hdcSrc, int hdcDest)
		{
			User32.ReleaseDC(User32.GetDesktopWindow(), hdcSrc);
			GDI32.DeleteDC(hdcDest);
			GDI32.DeleteObject(hBitmap);
		}

		/// <summary>
		/// Writes one Error element with Data (the local time in the current culture's format),
		/// Exception, InnerException and Dump. The last two are written empty rather than omitted,
		/// so every record has all four children.
		/// </summary>
		public static void WriteXmlErrorLog(XmlWriter xmlW, Exception ex)
		{
			xmlW.WriteStartElement("Error");
			xmlW.WriteElementString("Data", DateTime.Now.ToString());
			xmlW.WriteElementString("Exception", ex.ToString());
			if (ex.InnerException != null)
			{
				xmlW.WriteElementString("InnerException", ex.InnerException.ToString());
			}
			else
			{
				xmlW.WriteElementString("InnerException", "");
			}
			if (LogScreenShotsStatic)
			{
				xmlW.WriteElementString("Dump", getScreenShot());
			}
			else
			{
				xmlW.WriteElementString("Dump", "");
			}
			xmlW.WriteEndElement();
		}

		/// <summary>
		/// The XML is built in memory first. A TextWriterTraceListener named ErrorLog, writing to
		/// Errors.log beside the executable, is added only once per process. The text goes to every
		/// registered Trace listener, not only the file.
		/// </summary>
		public static void LogError(Exception ex)
		{
			StringWriter stringWriter = new StringWriter(new StringBuilder());
			XmlTextWriter xmlW = new XmlTextWriter(stringWriter);
			WriteXmlErrorLog(xmlW, ex);
			if (Trace.Listeners["ErrorLog"] == null)
			{
				Trace.Listeners.Add(new TextWriterTraceListener(Application.StartupPath + "\\Errors.log", "ErrorLog"));
			}
			Trace.WriteLine(stringWriter.ToString());
			Trace.Flush();
		}

		/// <summary>
		/// The table name is bracketed with any ] doubled. SqlCommandBuilder generates the
		/// adapter's insert command, and FillSchema loads only the columns, so Update inserts just
		/// the one new row. On any failure, the database error is written to the file log with
		/// screenshots turned off temporarily, and then the original exception is written there
		/// too.
		/// </summary>
		public static void LogErrorDataBase(Exception ex)
		{
			StringWriter stringWriter = new StringWriter(new StringBuilder());
			XmlTextWriter xmlW = new XmlTextWriter(stringWriter);
			WriteXmlErrorLog(xmlW, ex);
			try
			{
				SqlConnection selectConnection = new SqlConnection(ConnectionStringToLogDatabase);
				SqlDataAdapter sqlDataAdapter = new SqlDataAdapter($"select * from [{(LogDataBaseName ?? "").Replace("]", "]]")}]", selectConnection);
				new SqlCommandBuilder(sqlDataAdapter);
				DataTable dataTable = new DataTable();
				sqlDataAdapter.FillSchema(dataTable, SchemaType.Mapped);
				DataRow dataRow = dataTable.NewRow();
				dataRow[BinaryDataLogField] = stringWriter.ToString();
				if (IDLogFieldName != null)
				{
					dataRow[IDLogFieldName.ToString()] = Guid.NewGuid();
				}
				dataTable.Rows.Add(dataRow);
				sqlDataAdapter.Update(dataTable);
			}
			catch (Exception ex2)
			{
				bool logScreenShotsStatic = LogScreenShotsStatic;
				LogScreenShotsStatic = false;
				LogError(ex2);
				LogScreenShotsStatic = logScreenShotsStatic;
				LogError(ex);
			}
		}

		public Janus.Windows.UI.StatusBar.UIStatusBar StatusBar
		{
			get
			{
				return _uiStatusBar;
			}
		}

		/// <summary>
		/// Returns null for a navigator that was never registered.
		/// </summary>
		public Type GetStartupClassType(OutlookNavigator outlookNavigatorModule)
		{
			return (Type)panelObjects[outlookNavigatorModule];
		}

		/// <summary>
		/// Selects the first navigator whose Text matches exactly. Setting the selection can raise
		/// SelectedPanelChanged and so show that navigator's page.
		/// </summary>
		public bool SelectOutlookNavigator(string outlookNavigatorName)
		{
			foreach (OutlookNavigator panel in _uiNaviPanel.Panels)
			{
				if (panel.Text == outlookNavigatorName)
				{
					SelectedOutlookNavigator = panel;
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// The selection-changed handler is detached while the navigator is added, so the add does
		/// not trigger ShowPanel. The class is looked up in the entry assembly first, then in each
		/// referenced assembly in order, and the first match wins. If it is not found, the
		/// navigator is still added, but without text, icon or registration, so it shows no page.
		/// </summary>
		public void AddContent(string className, AbstractStaticNavigator staticNavigator, string outlookNavigatorName, Icon outlookNavigatorIcon)
		{
			_uiNaviPanel.SelectedPanelChanged -= _uiNaviPanel_SelectedPanelChanged;
			OutlookNavigator outlookNavigator = new OutlookNavigator(staticNavigator);
			Type type = Assembly.GetEntryAssembly().GetType(className);
			if (type == null)
			{
				AssemblyName[] referencedAssemblies = Assembly.GetEntryAssembly().GetReferencedAssemblies();
				for (int i = 0; i < referencedAssemblies.Length; i++)
				{
					type = Assembly.Load(referencedAssemblies[i]).GetType(className);
					if (type != null)
					{
						break;
					}
				}
			}
			if (type != null)
			{
				try
				{
					panelObjects.Add(outlookNavigator, type);
					outlookNavigator.Text = outlookNavigatorName;
					outlookNavigator.Icon = outlookNavigatorIcon;
					outlookNavigator.StaticGroup = true;
				}
				catch
				{
				}
			}
			_uiNaviPanel.Panels.Add(outlookNavigator);
			_uiNaviPanel.SelectedPanelChanged += _uiNaviPanel_SelectedPanelChanged;
		}

		public void AddContent(string className, AbstractStaticNavigator staticNavigator, string outlookNavigatorName)
		{
			AddContent(className, staticNavigator, outlookNavigatorName, null);
		}

		public void AddContent(string className, string outlookNavigatorName)
		{
			AddContent(className, null, outlookNavigatorName);
		}

		public bool CloseCurrentPath()
		{
			return CloseCurrentPath(0);
		}

		/// <summary>
		/// Returns true when there is no current content, as if closing had succeeded.
		/// </summary>
		public bool CloseCurrentPath(int closeUntil)
		{
			if (CurrentContent != null)
			{
				return CurrentContent.CloseEntirePath(closeUntil);
			}
			return true;
		}

		public event EventHandler CurrentStaticNavigatorChanged;

		public event EventHandler CurrentContentChanged;

		public event CancelEventHandler BeforeClosingAllContents;

		/// <summary>
		/// Raised from the thread-exception handler when a SqlException in the chain has an error
		/// with Class 20 and Number 11. Setting Cancel suppresses the normal error report.
		/// </summary>
		public event CancelEventHandler ConnectionCorrupted;

		/// <summary>
		/// Designer layout. Each AddDockPanelInfo and AddFloatingPanelInfo entry is matched to a
		/// panel by the Guid assigned to that panel's Id. Navigator group: tabbed, docked left.
		/// Context panel: docked right. Content group: document style, docked fill.
		/// </summary>
		private void InitializeComponent()
		{
			this.uiManager = new PelveVia.Ui.FrameworkManager();
			this._uiNaviPanel = new Janus.Windows.UI.Dock.UIPanelGroup();
			this._uiContextPanel = new Janus.Windows.UI.Dock.UIPanel();
			this._uiContentPanel = new Janus.Windows.UI.Dock.UIPanelGroup();
			this._uiContextPanelContainer = new Janus.Windows.UI.Dock.UIPanelInnerContainer();
			this._uiStatusBar = new Janus.Windows.UI.StatusBar.UIStatusBar();
			this._uiTmpFreezerPicture = new System.Windows.Forms.PictureBox();
			((System.ComponentModel.ISupportInitialize)(this.uiManager)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._uiNaviPanel)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._uiContextPanel)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._uiContentPanel)).BeginInit();
			base.SuspendLayout();
			this.uiManager.BuiltInTextsData = "<LocalizableData ID=\"LocalizableStrings\" Collection=\"true\"><ShowMoreButtons>Poka" +
    "ż &amp;więcej przycisków</ShowMoreButtons><ShowFewerButtons>Pokaż &amp;mniej p" +
    "rzycisków</ShowFewerButtons><AddOrRemoveButtons>&amp;Dodaj lub usuń przyciski</" +
    "AddOrRemoveButtons></LocalizableData>";
			this.uiManager.ContainerControl = this;
			this.uiManager.DefaultLayoutSettingsFile = "frameworkLayout.settings";
			this.uiManager.DefaultPanelSettings.DarkCaptionFormatStyle.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold);
			this.uiManager.DefaultPanelSettings.ImageSize = new System.Drawing.Size(16, 16);
			this.uiManager.DefaultPanelSettings.MinimumSize = new System.Drawing.Size(0, 0);
			this.uiManager.ShowCaptions = true;
			this._uiNaviPanel.Id = new System.Guid("63cfdb46-0cc7-494c-83cd-7ba5aafeba01");
			this._uiNaviPanel.StaticGroup = true;
			this.uiManager.Panels.Add(this._uiNaviPanel);
			this._uiContextPanel.Id = new System.Guid("b9360ac5-89f1-4727-8d41-2afe5d503803");
			this.uiManager.Panels.Add(this._uiContextPanel);
			this._uiContentPanel.Id = new System.Guid("790de661-5748-42a7-8357-d6ecab9e84d1");
			this._uiContentPanel.StaticGroup = true;
			this.uiManager.Panels.Add(this._uiContentPanel);
			this.uiManager.BeginPanelInfo();
			this.uiManager.AddDockPanelInfo(new System.Guid("63cfdb46-0cc7-494c-83cd-7ba5aafeba01"), Janus.Windows.UI.Dock.PanelGroupStyle.Tab, Janus.Windows.UI.Dock.PanelDockStyle.Left, true, new System.Drawing.Size(199, 529), true);
			this.uiManager.AddDockPanelInfo(new System.Guid("b9360ac5-89f1-4727-8d41-2afe5d503803"), Janus.Windows.UI.Dock.PanelDockStyle.Right, new System.Drawing.Size(200, 529), true);
			this.uiManager.AddDockPanelInfo(new System.Guid("790de661-5748-42a7-8357-d6ecab9e84d1"), Janus.Windows.UI.Dock.PanelGroupStyle.Document, Janus.Windows.UI.Dock.PanelDockStyle.Fill, true, new System.Drawing.Size(563, 529), true);
			this.uiManager.AddFloatingPanelInfo(new System.Guid("63cfdb46-0cc7-494c-83cd-7ba5aafeba01"), Janus.Windows.UI.Dock.PanelGroupStyle.Tab, true, new System.Drawing.Point(66, 87), new System.Drawing.Size(0, 6), false);
			this.uiManager.AddFloatingPanelInfo(new System.Guid("30872641-be1c-4397-87e2-57d79d47e17a"), Janus.Windows.UI.Dock.PanelGroupStyle.Outlook, true, new System.Drawing.Point(88, 116), new System.Drawing.Size(0, 0), false);
			this.uiManager.AddFloatingPanelInfo(new System.Guid("65aa748a-3995-4c4b-9aa5-437bd45e3dec"), Janus.Windows.UI.Dock.PanelGroupStyle.Outlook, true, new System.Drawing.Point(110, 145), new System.Drawing.Size(0, 0), false);
			this.uiManager.AddFloatingPanelInfo(new System.Guid("650329d8-253e-421b-bbde-5fae44736e98"), new System.Drawing.Point(-1, -1), new System.Drawing.Size(-1, -1), false);
			this.uiManager.AddFloatingPanelInfo(new System.Guid("0fc2a61b-9077-4e8c-8eb7-8bcf9bb516ec"), Janus.Windows.UI.Dock.PanelGroupStyle.Outlook, true, new System.Drawing.Point(110, 145), new System.Drawing.Size(0, 0), false);
			this.uiManager.AddFloatingPanelInfo(new System.Guid("5e4acca9-fb70-4a53-bb8c-b9e48ca34ec3"), new System.Drawing.Point(-1, -1), new System.Drawing.Size(-1, -1), false);
			this.uiManager.AddFloatingPanelInfo(new System.Guid("a07e59cc-072f-4a13-8968-cf2e5d773da3"), new System.Drawing.Point(-1, -1), new System.Drawing.Size(-1, -1), false);
			this.uiManager.AddFloatingPanelInfo(new System.Guid("febb645e-5b15-4362-819f-6fc54db61346"), new System.Drawing.Point(-1, -1), new System.Drawing.Size(-1, -1), false);
			this.uiManager.AddFloatingPanelInfo(new System.Guid("361379b9-5fb8-456f-918d-28cd94705e03"), Janus.Windows.UI.Dock.PanelGroupStyle.Outlook, true, new System.Drawing.Point(66, 87), new System.Drawing.Size(0, 0), false);
			this.uiManager.AddFloatingPanelInfo(new System.Guid("a3c74909-36d6-4eb6-b01f-ed7959f96e96"), new System.Drawing.Point(-1, -1), new System.Drawing.Size(-1, -1), false);
			this.uiManager.AddFloatingPanelInfo(new System.Guid("086854e9-3aa1-496d-a86d-ebc9c3bfdb6b"), Janus.Windows.UI.Dock.PanelGroupStyle.Outlook, true, new System.Drawing.Point(22, 29), new System.Drawing.Size(38, 38), false);
			this.uiManager.AddFloatingPanelInfo(new System.Guid("9451641e-7e45-4989-b3da-05859349f2cb"), new System.Drawing.Point(-1, -1), new System.Drawing.Size(-1, -1), false);
			this.uiManager.AddFloatingPanelInfo(new System.Guid("d2b47469-c251-48d7-826d-d7155d80ff05"), Janus.Windows.UI.Dock.PanelGroupStyle.Outlook, true, new System.Drawing.Point(44, 58), new System.Drawing.Size(38, 38), false);
			this.uiManager.AddFloatingPanelInfo(new System.Guid("6da6c0ca-d788-42ec-be2b-92a6139cfded"), Janus.Windows.UI.Dock.PanelGroupStyle.Outlook, true, new System.Drawing.Point(66, 87), new System.Drawing.Size(38, 38), false);
			this.uiManager.AddFloatingPanelInfo(new System.Guid("df04b13d-7b09-4a76-bc55-0de3c4ca486f"), Janus.Windows.UI.Dock.PanelGroupStyle.Outlook, true, new System.Drawing.Point(88, 116), new System.Drawing.Size(176, 176), false);
			this.uiManager.AddFloatingPanelInfo(new System.Guid("ba698d22-207a-46f7-9f16-75576464c20a"), Janus.Windows.UI.Dock.PanelGroupStyle.Outlook, true, new System.Drawing.Point(110, 145), new System.Drawing.Size(176, 176), false);
			this.uiManager.AddFloatingPanelInfo(new System.Guid("074c7a6d-a866-4e79-93e1-3698b3618705"), new System.Drawing.Point(-1, -1), new System.Drawing.Size(-1, -1), false);
			this.uiManager.AddFloatingPanelInfo(new System.Guid("790de661-5748-42a7-8357-d6ecab9e84d1"), Janus.Windows.UI.Dock.PanelGroupStyle.Document, true, new System.Drawing.Point(132, 174), new System.Drawing.Size(176, 176), false);
			this.uiManager.AddFloatingPanelInfo(new System.Guid("d2107a31-5d70-4aab-8526-82017030d48a"), new System.Drawing.Point(-1, -1), new System.Drawing.Size(-1, -1), false);
			this.uiManager.AddFloatingPanelInfo(new System.Guid("b9360ac5-89f1-4727-8d41-2afe5d503803"), new System.Drawing.Point(-1, -1), new System.Drawing.Size(-1, -1), false);
			this.uiManager.EndPanelInfo();
			this._uiNaviPanel.AllowPanelDrag = Janus.Windows.UI.InheritableBoolean.True;
			this._uiNaviPanel.AllowPanelDrop = Janus.Windows.UI.InheritableBoolean.True;
			this._uiNaviPanel.CaptionDisplayMode = Janus.Windows.UI.Dock.PanelCaptionDisplayMode.InheritFromContainer;
			this._uiNaviPanel.CaptionDoubleClickAction = Janus.Windows.UI.Dock.CaptionDoubleClickAction.HideContainer;
			this._uiNaviPanel.CaptionFormatStyle.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Bold);
			this._uiNaviPanel.CloseButtonVisible = Janus.Windows.UI.InheritableBoolean.True;
			this._uiNaviPanel.FloatingLocation = new System.Drawing.Point(66, 87);
			this._uiNaviPanel.FloatingSize = new System.Drawing.Size(0, 6);
			this._uiNaviPanel.GroupStyle = Janus.Windows.UI.Dock.PanelGroupStyle.Tab;
			this._uiNaviPanel.Location = new System.Drawing.Point(3, 3);
			this._uiNaviPanel.Name = "_uiNaviPanel";
			this._uiNaviPanel.Size = new System.Drawing.Size(199, 529);
			this._uiNaviPanel.TabIndex = 4;
			this._uiNaviPanel.Text = "Panel 0";
			this._uiContextPanel.AllowPanelDrag = Janus.Windows.UI.InheritableBoolean.True;
			this._uiContextPanel.AllowPanelDrop = Janus.Windows.UI.InheritableBoolean.True;
			this._uiContextPanel.CaptionDoubleClickAction = Janus.Windows.UI.Dock.CaptionDoubleClickAction.HideContainer;
			this._uiContextPanel.CloseButtonVisible = Janus.Windows.UI.InheritableBoolean.True;
			this._uiContextPanel.Location = new System.Drawing.Point(765, 3);
			this._uiContextPanel.Name = "_uiContextPanel";
			this._uiContextPanel.Size = new System.Drawing.Size(200, 529);
			this._uiContextPanel.TabIndex = 4;
			this._uiContentPanel.Cursor = System.Windows.Forms.Cursors.Arrow;
			this._uiContentPanel.FloatingLocation = new System.Drawing.Point(132, 174);
			this._uiContentPanel.FloatingSize = new System.Drawing.Size(176, 176);
			this._uiContentPanel.GroupStyle = Janus.Windows.UI.Dock.PanelGroupStyle.Document;
			this._uiContentPanel.Location = new System.Drawing.Point(202, 3);
			this._uiContentPanel.Name = "_uiContentPanel";
			this._uiContentPanel.Size = new System.Drawing.Size(563, 529);
			this._uiContentPanel.TabIndex = 4;
			this._uiContentPanel.Text = "Panel 1";
			this._uiContextPanelContainer.Location = new System.Drawing.Point(0, 0);
			this._uiContextPanelContainer.Name = "_uiContextPanelContainer";
			this._uiContextPanelContainer.TabIndex = 0;
			this._uiStatusBar.Location = new System.Drawing.Point(0, 535);
			this._uiStatusBar.Name = "_uiStatusBar";
			this._uiStatusBar.PanelsBorderColor = System.Drawing.SystemColors.ControlDark;
			this._uiStatusBar.Size = new System.Drawing.Size(968, 23);
			this._uiStatusBar.TabIndex = 5;
			this._uiTmpFreezerPicture.Location = new System.Drawing.Point(0, 0);
			this._uiTmpFreezerPicture.Name = "_uiTmpFreezerPicture";
			this._uiTmpFreezerPicture.TabIndex = 6;
			this._uiTmpFreezerPicture.TabStop = false;
			this._uiTmpFreezerPicture.Visible = false;
			base.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			base.ClientSize = new System.Drawing.Size(968, 558);
			base.Controls.Add(this._uiTmpFreezerPicture);
			base.Controls.Add(this._uiContentPanel);
			base.Controls.Add(this._uiContextPanel);
			base.Controls.Add(this._uiNaviPanel);
			base.Controls.Add(this._uiStatusBar);
			base.Name = "AbstractMainForm";
			this.Text = "Form1";
			((System.ComponentModel.ISupportInitialize)(this.uiManager)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._uiNaviPanel)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._uiContextPanel)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._uiContentPanel)).EndInit();
			base.ResumeLayout(false);
		}

		public static string CaptionSeparator
		{
			get
			{
				return _captionSeparator;
			}
			set
			{
				_captionSeparator = value;
			}
		}

		/// <summary>
		/// Removes the navigator and its type mapping together, so getPanelObject stops returning
		/// content for it.
		/// </summary>
		protected void removeContent(UIPanelGroup panel)
		{
			_uiNaviPanel.Panels.Remove(panel);
			panelObjects.Remove(panel);
		}

		/// <summary>
		/// Re-applies tab visibility before notifying listeners, so handlers see the filtered tabs.
		/// </summary>
		private void onCurrentStaticNavigatorChanged()
		{
			setTabVisibility();
			if (this.CurrentStaticNavigatorChanged != null)
			{
				this.CurrentStaticNavigatorChanged(this, new EventArgs());
			}
		}

		private void onCurrentAbstractContentChanged()
		{
			if (_lastCurrentContent != CurrentContent)
			{
				_lastCurrentContent = CurrentContent;
				if (this.CurrentContentChanged != null)
				{
					this.CurrentContentChanged(this, new EventArgs());
				}
			}
		}

		/// <summary>
		/// With the option on, tabs from other navigators are closed (hidden) and reopened when
		/// their navigator is selected again. With it off, nothing changes.
		/// </summary>
		private void setTabVisibility()
		{
			if (ShowTabsOnlyInCurrentOutlookNavigator)
			{
				foreach (ContentContainer panel in _uiContentPanel.Panels)
				{
					if (panel.ActiveOutlookNavigatorPanel == SelectedOutlookNavigator)
					{
						panel.Closed = false;
						continue;
					}
					panel.Closed = true;
				}
			}
		}

		/// <summary>
		/// Collects the last content of every tab whose active navigator is the given one. The
		/// result is empty when none match.
		/// </summary>
		public AbstractContent[] GetMostTopContentsFromOutlookNavigator(OutlookNavigator navi)
		{
			ArrayList contents = new ArrayList();
			foreach (ContentContainer panel in _uiContentPanel.Panels)
			{
				if (panel.ActiveOutlookNavigatorPanel == navi)
				{
					contents.Add(panel.LastAbstractContent);
				}
			}
			return (AbstractContent[])contents.ToArray(typeof(AbstractContent));
		}

		/// <summary>
		/// Width 0 collapses the context panel. ShowContextPanel restores a fixed 150 pixels rather
		/// than any earlier width.
		/// </summary>
		public void HideContextPanel()
		{
			_uiContextPanel.Width = 0;
		}

		public void ShowContextPanel()
		{
			_uiContextPanel.Width = 150;
		}

		public VisualStyleManager VisualStyleManager
		{
			get;
			set;
		}

		public static string ConnectionStringToLogDatabase
		{
			get
			{
				return _connectionStringToLogDatabase;
			}
			set
			{
				_connectionStringToLogDatabase = value;
			}
		}

		public static string LogDataBaseName
		{
			get
			{
				return _logDataBaseName;
			}
			set
			{
				_logDataBaseName = value;
			}
		}

		public static string BinaryDataLogField
		{
			get
			{
				return _binaryDataLogField;
			}
			set
			{
				_binaryDataLogField = value;
			}
		}

		public static object IDLogFieldName
		{
			get
			{
				return _idLogFieldName;
			}
			set
			{
				_idLogFieldName = value;
			}
		}

		public bool ShowCaptions
		{
			get
			{
				return uiManager.ShowCaptions;
			}
			set
			{
				uiManager.ShowCaptions = value;
			}
		}

		public static bool ShowErrorMessageBoxexStatic
		{
			get
			{
				return _showErrorMessageBoxexStatic;
			}
			set
			{
				_showErrorMessageBoxexStatic = value;
			}
		}

		public static bool LogErrorsToDataBaseStatic
		{
			get
			{
				return _logErrorsToDataBaseStatic;
			}
			set
			{
				_logErrorsToDataBaseStatic = value;
			}
		}

		public static bool LogScreenShotsStatic
		{
			get
			{
				return _logScreenShots;
			}
			set
			{
				_logScreenShots = value;
			}
		}

		/// <summary>
		/// This and the other instance wrappers read and write the static settings, so changing
		/// them on any form affects all error handling in the process.
		/// </summary>
		public bool LogScreenShots
		{
			get
			{
				return LogScreenShotsStatic;
			}
			set
			{
				LogScreenShotsStatic = value;
			}
		}

		/// <summary>
		/// Counts content tabs that are currently visible. Tabs closed by setTabVisibility are not
		/// counted.
		/// </summary>
		public int CountVisiblePaths
		{
			get
			{
				int count = 0;
				foreach (UIPanelGroup panel in _uiContentPanel.Panels)
				{
					if (panel.Visible)
					{
						count++;
					}
				}
				return count;
			}
		}

		public bool LogErrorsToDataBase
		{
			get
			{
				return LogErrorsToDataBaseStatic;
			}
			set
			{
				LogErrorsToDataBaseStatic = value;
			}
		}

		public bool ShowErrorMessageBoxex
		{
			get
			{
				return ShowErrorMessageBoxexStatic;
			}
			set
			{
				ShowErrorMessageBoxexStatic = value;
			}
		}

		public OutlookNavigator SelectedOutlookNavigator
		{
			get
			{
				return (OutlookNavigator)_uiNaviPanel.SelectedPanel;
			}
			set
			{
				_uiNaviPanel.SelectedPanel = value;
			}
		}

		public AbstractStaticNavigator CurrentStaticNavigator
		{
			get
			{
				if (SelectedOutlookNavigator != null)
				{
					return SelectedOutlookNavigator.StaticNavigator;
				}
				return null;
			}
		}

		/// <summary>
		/// The last content in the selected tab. It is null when no tab is selected or during
		/// construction, before the content group exists.
		/// </summary>
		public AbstractContent CurrentContent
		{
			get
			{
				if (_uiContentPanel != null && _uiContentPanel.SelectedPanel != null)
				{
					return ((ContentContainer)_uiContentPanel.SelectedPanel).LastAbstractContent;
				}
				return null;
			}
		}

		public bool ShowTabsOnlyInCurrentOutlookNavigator
		{
			get
			{
				return _showTabsOnlyInCurrentOutlookNavigator;
			}
			set
			{
				_showTabsOnlyInCurrentOutlookNavigator = value;
			}
		}

		public DefaultPanelSettings DefaultPanelSettings
		{
			get
			{
				return uiManager.DefaultPanelSettings;
			}
		}

		public Janus.Windows.UI.UIFormatStyle ContentPanelCaptionFormatStyle
		{
			get
			{
				return _uiContentPanel.CaptionFormatStyle;
			}
		}

		public Janus.Windows.UI.UIFormatStyle ContentPanelActiveFormatStyle
		{
			get
			{
				return _uiContentPanel.ActiveCaptionFormatStyle;
			}
		}

		/// <summary>
		/// Builds a new wrapper over the navigator panels on every call.
		/// </summary>
		public OutlookNavigatorList OutlookNavigator
		{
			get
			{
				return new OutlookNavigatorList(_uiNaviPanel.Panels);
			}
		}

		/// <summary>
		/// Keeps the content group limited to ContentContainer tabs by removing any other control
		/// as soon as it is added.
		/// </summary>
		private void ContentPanel_ControlAdded(object sender, ControlEventArgs e)
		{
			if (!(e.Control is ContentContainer))
			{
				ContentPanel.Panels.Remove((UIPanelBase)e.Control);
			}
		}

		/// <summary>
		/// Returns the content already open in a tab belonging to this navigator, if there is one.
		/// Otherwise it creates a new instance of the registered type, which requires a
		/// parameterless constructor, and binds it to the navigator. Returns null for a null or
		/// unregistered navigator.
		/// </summary>
		protected AbstractContent getPanelObject(OutlookNavigator panelGroup)
		{
			if (panelGroup != null && panelObjects.Contains(panelGroup))
			{
				Type type = (Type)panelObjects[panelGroup];
				foreach (UIPanelGroup panel in ContentPanel.Panels)
				{
					if (panel is ContentContainer && (panel as ContentContainer).LastAbstractContent.OutlookNavigatorPanel == panelGroup)
					{
						return (panel as ContentContainer).LastAbstractContent;
					}
				}
				AbstractContent abstractContent = (AbstractContent)Activator.CreateInstance(type);
				abstractContent.ShowCaptionInPath = uiManager.ShowCaptions;
				abstractContent.OutlookNavigatorPanel = panelGroup;
				return abstractContent;
			}
			return null;
		}

		/// <summary>
		/// Handles the other half of the MouseDown pairing. A left click shows the selected
		/// navigator's page, unless the click is within 4 pixels of the group's right edge or a tab
		/// switch is in progress. The selection handler is then reattached for keyboard and
		/// programmatic changes.
		/// </summary>
		private void _uiNaviPanel_MouseUp(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left && e.X < _uiNaviPanel.Width - 4 && !FrameworkManager.GetInstance().TabPageChanging)
			{
				ShowPanel((OutlookNavigator)_uiNaviPanel.SelectedPanel);
			}
			_uiNaviPanel.SelectedPanelChanged += _uiNaviPanel_SelectedPanelChanged;
		}

		public void ShowCurrentStartupPage()
		{
			AbstractContent abstractContent = getPanelObject(SelectedOutlookNavigator);
			if (abstractContent != null)
			{
				abstractContent.Show();
			}
		}

		/// <summary>
		/// Group layout is suspended while the content is found or created and shown, then the
		/// navigator-changed notification follows.
		/// </summary>
		public void ShowPanel(OutlookNavigator outlookNavigator)
		{
			_uiNaviPanel.SuspendGroupLayout();
			AbstractContent abstractContent = getPanelObject(outlookNavigator);
			if (abstractContent != null)
			{
				abstractContent.Show();
			}
			_uiNaviPanel.ResumeGroupLayout();
			onCurrentStaticNavigatorChanged();
		}

		/// <summary>
		/// TabPageChanging is raised around SetActiveOnNavigator, so the navigator selection it
		/// causes is not handled as a user choice by _uiNaviPanel_SelectedPanelChanged. Afterwards,
		/// navigator and content change events fire only if something actually changed.
		/// </summary>
		private void _uiContentPanel_SelectedPanelChanged(object sender, PanelActionEventArgs e)
		{
			if (e.Panel != null)
			{
				OutlookNavigator selectedOutlookNavigator = SelectedOutlookNavigator;
				FrameworkManager.GetInstance().TabPageChanging = true;
				((ContentContainer)e.Panel).SetActiveOnNavigator();
				FrameworkManager.GetInstance().TabPageChanging = false;
				if (selectedOutlookNavigator != SelectedOutlookNavigator)
				{
					onCurrentStaticNavigatorChanged();
				}
				if (CurrentContent != null)
				{
					onCurrentAbstractContentChanged();
				}
			}
		}

		private void _uiNaviPanel_SelectedPanelChanged(object sender, PanelActionEventArgs e)
		{
			if (!FrameworkManager.GetInstance().TabPageChanging)
			{
				ShowPanel((OutlookNavigator)_uiNaviPanel.SelectedPanel);
			}
		}

		/// <summary>
		/// Detaches selection handling during a mouse press, so a mouse-driven change is handled
		/// once, in MouseUp, instead of on both events.
		/// </summary>
		private void _uiNaviPanel_MouseDown(object sender, MouseEventArgs e)
		{
			_uiNaviPanel.SelectedPanelChanged -= _uiNaviPanel_SelectedPanelChanged;
		}

		/// <summary>
		/// Walks the exception and its inner exceptions looking for SqlError Class 20, Number 11.
		/// If ConnectionCorrupted is handled and sets Cancel, the method returns without reporting.
		/// Otherwise the break leaves only the inner loop, and the walk continues down the chain.
		/// If the walk itself throws, that exception is reported first. The original is then
		/// reported by one route only: a message box when enabled, else the database log, else the
		/// file log.
		/// </summary>
		private void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
		{
			try
			{
				for (Exception ex = e.Exception; ex != null; ex = ex.InnerException)
				{
					if (!(ex is SqlException))
					{
						continue;
					}
					foreach (SqlError error in (ex as SqlException).Errors)
					{
						if (error.Class == 20 && error.Number == 11)
						{
							if (this.ConnectionCorrupted == null)
							{
								break;
							}
							CancelEventArgs cancelEventArgs = new CancelEventArgs(false);
							this.ConnectionCorrupted(this, cancelEventArgs);
							if (!cancelEventArgs.Cancel)
							{
								break;
							}
							return;
						}
					}
				}
			}
			catch (Exception exception)
			{
				if (ShowErrorMessageBoxexStatic)
				{
					try
					{
						ErrorMessageBox.Show(Application.ProductName, "Wyjątek wyskoczył poza główną pętlę aplikacji.", exception);
					}
					catch (Exception ex2)
					{
						// If the custom error dialog fails, a plain message box shows both the
						// dialog's failure and the exception being reported.
						MessageBox.Show(ex2.ToString() + "\n\r----------------------------\n\r" + exception.ToString());
					}
				}
				else if (LogErrorsToDataBaseStatic)
				{
					LogErrorDataBase(exception);
				}
				else
				{
					LogError(exception);
				}
			}
			if (ShowErrorMessageBoxexStatic)
			{
				try
				{
					ErrorMessageBox.Show(Application.ProductName, "Wyjątek wyskoczył poza główną pętlę aplikacji.", e.Exception);
				}
				catch (Exception exception2)
				{
					MessageBox.Show(exception2.ToString() + "\n\r----------------------------\n\r" + e.Exception.ToString());
				}
			}
			else if (LogErrorsToDataBaseStatic)
			{
				LogErrorDataBase(e.Exception);
			}
			else
			{
				LogError(e.Exception);
			}
		}

		private void AbstractContent_ContentShowed(object sender, EventArgs e)
		{
			onCurrentAbstractContentChanged();
		}

		private void AbstractContent_ContentClosed(object sender, EventArgs e)
		{
			onCurrentAbstractContentChanged();
		}

		private void _uiNaviPanel_SizeChanged(object sender, EventArgs e)
		{
		}

		private void _uiContentPanel_SizeChanged(object sender, EventArgs e)
		{
			SetContentHeight();
		}

		private void AbstractMainForm_SizeChanged(object sender, EventArgs e)
		{
			SetContentHeight();
		}

		/// <summary>
		/// The handler is detached while Size is set, so the resize does not re-enter this method.
		/// Height is the form height minus the group's top, the status bar if visible, the caption
		/// height and 7. For example, 600 - 3 - 23 - 23 - 7 gives 544.
		/// </summary>
		private void SetContentHeight()
		{
			_uiContentPanel.SizeChanged -= _uiContentPanel_SizeChanged;
			int statusBarHeight = 0;
			if (_uiStatusBar.Visible)
			{
				statusBarHeight = _uiStatusBar.Height;
			}
			_uiContentPanel.Size = new Size(_uiContentPanel.Width, base.Height - _uiContentPanel.Location.Y - statusBarHeight - SystemInformation.CaptionHeight - 7);
			_uiContentPanel.SizeChanged += _uiContentPanel_SizeChanged;
		}

		private void _uiContentPanel_LocationChanged(object sender, EventArgs e)
		{
			SetContentHeight();
		}

		/// <summary>
		/// Listeners can cancel before any tab is touched. Tabs are then selected and closed from
		/// last to first, so indexes of tabs not yet visited stay valid if closing removes one. The
		/// first tab that refuses cancels the form close and leaves the earlier tabs open.
		/// </summary>
		private void AbstractMainForm_Closing(object sender, CancelEventArgs e)
		{
			if (this.BeforeClosingAllContents != null)
			{
				CancelEventArgs cancelEventArgs = new CancelEventArgs();
				this.BeforeClosingAllContents(this, cancelEventArgs);
				if (cancelEventArgs.Cancel)
				{
					e.Cancel = true;
					return;
				}
			}
			for (int i = _uiContentPanel.Panels.Count - 1; i >= 0; i--)
			{
				_uiContentPanel.SelectedPanel = _uiContentPanel.Panels[i];
				if (!((ContentContainer)_uiContentPanel.Panels[i]).CloseEntirePath())
				{
					e.Cancel = true;
					break;
				}
			}
		}
	}
}
