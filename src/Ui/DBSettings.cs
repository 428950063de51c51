/*
 * Keeps SQL Server connection settings (server, login, password, database) in memory, stores them
 * in an XML file through a DataSet, and builds a SqlConnection from them. Each value goes through
 * Symmetric with the key given at construction. LoadSettings reads the first row of the first
 * table, and SaveSettings writes a single-row table. Connection caches one SqlConnection and
 * replaces it whenever the connection string built from the fields changes. Open opens that
 * connection unless all four fields are empty.
 */
using System;
using System.Windows.Forms;
using System.Data;
using System.Data.SqlClient;
using Microsoft.Win32;
using PelveVia.Utils;

namespace PelveVia.Ui
{
	public class DBSettings
	{
		private string _server="";
		private string _login="";
		private string _password="";
		private string _database="";
		private SqlConnection _connection=null;
        private string _defaultSettingsFile="";
		private string _key;

		public DBSettings(string key)
		{
			_key = key;
		}

		public void SaveSettings()
		{
			this.SaveSettings(DefaultSettingsFile);
		}

		public void LoadSettings(string settingsFile)
		{
			bool PlainText = false,AutoInitialize = false;
			DataSet ds = new DataSet();
			try
			{
				// A missing or unreadable file returns here and leaves the current fields
				// unchanged, whereas a readable file with no rows clears them below.
				ds.ReadXml(settingsFile);
			}
			catch
			{
				return;
			}

			if (ds.Tables.Count>0 && ds.Tables[0].Rows.Count>0)
			{
				// Both flags are optional columns; when absent they stay false, so DecryptData
				// receives true as its last argument.
				if (ds.Tables[0].Columns.Contains("PlainText")) PlainText = Convert.ToBoolean(ds.Tables[0].Rows[0]["PlainText"]);
				
				if (ds.Tables[0].Columns.Contains("AutoInitialize")) AutoInitialize = Convert.ToBoolean(ds.Tables[0].Rows[0]["AutoInitialize"]);

				// The Server, Login, Pass and Database columns must all exist, otherwise the row
				// indexer throws.
				_server = Symmetric.DecryptData(_key,ds.Tables[0].Rows[0]["Server"].ToString(),!PlainText);
				_login = Symmetric.DecryptData(_key,ds.Tables[0].Rows[0]["Login"].ToString(),!PlainText);
				_password = Symmetric.DecryptData(_key,ds.Tables[0].Rows[0]["Pass"].ToString(),!PlainText);
				_database = Symmetric.DecryptData(_key,ds.Tables[0].Rows[0]["Database"].ToString(),!PlainText);
				// The event fires only after all four fields are set, so handlers can use
				// Connection at once.
				if (AutoInitialize)
				{
					if (AutoInitializeDetected!=null)
					{
						AutoInitializeDetected(this,new EventArgs());
					}
				}

			}
			else
			{
				_server = "";
				_login = "";
				_password = "";
				_database = "";
			}
		}

		public event System.EventHandler AutoInitializeDetected;

		public void SaveSettings(string settingsFile)
		{

			DataTable c = new DataTable();
			DataSet ds = new DataSet();
			// Only the four value columns are written, so a file saved here loads back with
			// PlainText and AutoInitialize both false.
			ds.Tables.Add(c);
			c.Columns.Add("Server",typeof(string));
			c.Columns.Add("Login",typeof(string));
			c.Columns.Add("Pass",typeof(string));
			c.Columns.Add("Database",typeof(string));
			DataRow r = c.NewRow();
			
			c.Rows.Add(r);
			r["Server"] = Symmetric.EncryptData(_key,_server);
			r["Login"] = Symmetric.EncryptData(_key,_login);
			r["Pass"] = Symmetric.EncryptData(_key,_password);
			r["Database"] = Symmetric.EncryptData(_key,_database);

			// A file that cannot be written throws, so the caller does not take the settings as saved.
			ds.WriteXml(settingsFile);
		}

		

		public void LoadSettings()
		{
			this.LoadSettings(DefaultSettingsFile);
		}

		public bool Open()
		{
			// A single non-empty field is enough to attempt an open.
			if (_server=="" && _login=="" && _password=="" && _database=="") return false;
			if (this.Connection!=null)
			{
				try
				{
					if (this.Connection.State!=ConnectionState.Open)
					{
						this.Connection.Open();
					}
				}
				catch(Exception ex)
				{
					throw ex;
				}
				return true;
			}

			return false;
		}

		public string ConnectionString
		{
			get
			{
				// persist security info=True keeps the password in SqlConnection.ConnectionString
				// after Open, so the comparison in Connection still matches and an open connection
				// is not replaced. The builder quotes every value, so none can add keywords of its own.
				SqlConnectionStringBuilder cnString = new SqlConnectionStringBuilder();
				cnString.IntegratedSecurity = false;
				cnString.WorkstationID = Environment.MachineName;
				cnString.UserID = _login;
				cnString.DataSource = _server;
				cnString.PersistSecurityInfo = true;
				cnString.InitialCatalog = _database;
				cnString.ConnectTimeout = 5;
				// A blank or whitespace-only password is left out of the connection string
				// entirely.
				if (_password.Trim()!="") cnString.Password = _password;
				return cnString.ConnectionString;
			}
		}

		public SqlConnection Connection
		{
			get
			{
				if (ConnectionString!=null && ConnectionString!="")
				{
					// Because the cached connection is compared by its string, changing any
					// setting property disposes the old connection on the next access, even if it
					// is open. For example, setting Database from "A" to "B" yields a new, closed
					// connection.
					if (_connection==null) 
					{
						_connection = new SqlConnection(this.ConnectionString);
					}
					else if (_connection.ConnectionString!=this.ConnectionString)
					{
						_connection.Dispose();
						_connection = null;
						_connection = new SqlConnection(this.ConnectionString);
					}
				}
				else
				{
					_connection = null;
				}
				return _connection;
			}
		}

		public string Server
		{
			get
			{
				return _server;
			}
			set
			{
				_server = value;
			}
		}

		public string Login
		{
			get
			{
				return _login;
			}
			set
			{
				_login = value;
			}
		}

		public string Password
		{
			get
			{
				return _password;
			}
			set
			{
				_password = value;
			}
		}

		public string Database
		{
			get
			{
				return _database;
			}
			set
			{
				_database = value;
			}
		}

		public string DefaultSettingsFile
		{
			get
			{
				if (_defaultSettingsFile!="")
				{
					return _defaultSettingsFile;
				}
				// Without an explicit path, the file sits beside the executable, so a StartupPath
				// of C:\App gives C:\App\dbSettings.xml.
				return Application.StartupPath + @"\dbSettings.xml";
			}
			set
			{
				_defaultSettingsFile = value;
			}
		}
	}
}
