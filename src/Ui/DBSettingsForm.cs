/*
 * A dialog edits SQL Server connection settings held in a DBSettings object. On load it copies the
 * object's server, login, password and database into the controls, and OK copies them back, calls
 * SaveSettings and sets DialogResult.OK. The server drop-down is filled on its first opening by
 * enumerating visible SQL Server instances. The database drop-down is refilled from sp_helpdb
 * whenever server, login or password differ from the values used for the last fetch. Connection
 * checks go through the test overloads, which copy control texts into the working fields, build a
 * connection string from them and return a numeric code that PodajKomunikatBledu turns into a
 * message.
 */
using System;
using System.Data.SqlClient;
using System.Reflection;
using System.Windows.Forms;

using System.Drawing;
using System.ComponentModel;
using System.Data;
using SQLDMO;
using Janus.Windows.GridEX;
using Janus.Windows.UI.Tab;
using Janus.Windows.GridEX.EditControls;

namespace PelveVia.Ui
{
	/// <summary>
	/// Dialog służący do konfiguracji połączenia z bazą danych
	/// </summary>
	public class DBSettingsForm : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Server, login and password used by the most recent LoadDatabases call; the database
		/// drop-down compares the controls against them to decide whether the list must be fetched
		/// again.
		/// </summary>
		private string _lastServer = "";
		private string _lastLogin = "";
		private string _lastPassword = "";
		/// <summary>
		/// Placeholder item appended to the database list when AddEmptyDatabase is true; selecting
		/// it raises AddDatabese instead of naming a real database.
		/// </summary>
		private string _emptyDatabeseName = "<...nowa baza...>";
		/// <summary>
		/// Working values read by sqlConnection. They are overwritten from the controls before each
		/// test or database fetch, so they hold the last values used, not necessarily what the
		/// controls show now.
		/// </summary>
		private string _server = "";
		private string _database = "";
		private string _login = "";
		private string _password = "";
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label5;
		/// <summary>
		/// Read inside LoadDatabases, and only when at least one database was listed, so it must be
		/// set before the database drop-down is first opened.
		/// </summary>
		private bool _addEmptyDatabase;
		/// <summary>
		/// Defaults to true, so the closing warning on OK is shown unless the host turns it off.
		/// </summary>
		private bool _showInfoAboutClosingApplication = true;
		/// <summary>
		/// Snapshot of _config.ConnectionString taken at Load; OK compares against it to decide
		/// whether to warn that the application will close.
		/// </summary>
		private string stringConnection;
		/// <summary>
		/// Shared connection: test and LoadDatabases assign a new one, and GetDatabases uses
		/// whichever one the field holds at that moment.
		/// </summary>
		private System.Data.SqlClient.SqlConnection connection;
		
		#region Właściwości
		public bool AddEmptyDatabase
		{
			get { return _addEmptyDatabase; }
			set { _addEmptyDatabase = value; }

		}
		/// <summary>
		/// When true, a failure with result code 0 shows the full SqlException text; otherwise only
		/// a generic message is shown.
		/// </summary>
		private	bool _fullInformationAtConnectionTest;

		public bool FullInformationAtConnectionTest
		{
			get { return _fullInformationAtConnectionTest; }
			set { _fullInformationAtConnectionTest = value; }

		}
		private Janus.Windows.EditControls.UIGroupBox uiGroupBox1;
		private Janus.Windows.EditControls.UIComboBox _uiServersComboBox;
		private Janus.Windows.GridEX.EditControls.EditBox _uiLoginTextBox;
		private Janus.Windows.GridEX.EditControls.EditBox _uiPasswordTextBox;
		private Janus.Windows.EditControls.UIComboBox _uiDatabasesComboBox;
		private Janus.Windows.EditControls.UIButton _uiCancelButton;
		private Janus.Windows.EditControls.UIButton _uiOkButton;
		private Janus.Windows.EditControls.UIButton _uiCheckConnectionButton;
		/// <summary>
		/// Set after the first fillServers call, so enumeration runs once per form instance even
		/// when it found no servers.
		/// </summary>
		private bool _serwersFilled;
		///<summary>
		///Serwer na którym znajduje się baza danych
		///</summary>
		public string Server
		{
			// Returns the value last copied from the controls by a test or LoadDatabases, not
			// _config; before any such call it is an empty string.
			get { return _server; }
		}
		///<summary>
		/// Nazwa bazy danych
		///</summary>
		public string Database
		{
			get { return _database; }
		}
		/// <summary>
		/// Login użytkownika
		/// </summary>
		public string Login
		{
			get { return _login; }
		}
		/// <summary>
		/// Hasło użytkownika
		/// </summary>
		public string Password
		{
			get { return _password; }
		}

		/// <summary>
		/// Przycisk Anuluj w oknie DBSettingsForm
		/// </summary>
		public Janus.Windows.EditControls.UIButton UiCancelButton
		{
			get { return _uiCancelButton; }
		}

		public Janus.Windows.EditControls.UIButton UiOkButton
		{
			get { return _uiOkButton; }
		}

		/// <summary>
		/// Przycisk Sprawdź połączenie w oknie DBSettingsForm
		/// </summary>
		public Janus.Windows.EditControls.UIButton UiCheckConnectionButton
		{
			get { return _uiCheckConnectionButton; }
		}

		#endregion
		/// <summary>
		/// Settings object passed to the constructor; read in Load, written and saved only on OK.
		/// </summary>
		private DBSettings _config;

		/// <summary>
		/// Konstruktor obiektu
		/// </summary>
		/// <param name="dbSettings">Ustawienia bazy danych edytowane w oknie</param>
		public DBSettingsForm(DBSettings dbSettings)
		{
			// The settings object is stored before InitializeComponent; the controls are filled
			// from it in the Load handler, not here.
			_config = dbSettings;
			InitializeComponent();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

	

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DBSettingsForm));
            this.label2 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.uiGroupBox1 = new Janus.Windows.EditControls.UIGroupBox();
            this._uiDatabasesComboBox = new Janus.Windows.EditControls.UIComboBox();
            this._uiPasswordTextBox = new Janus.Windows.GridEX.EditControls.EditBox();
            this._uiLoginTextBox = new Janus.Windows.GridEX.EditControls.EditBox();
            this._uiServersComboBox = new Janus.Windows.EditControls.UIComboBox();
            this._uiCheckConnectionButton = new Janus.Windows.EditControls.UIButton();
            this._uiCancelButton = new Janus.Windows.EditControls.UIButton();
            this._uiOkButton = new Janus.Windows.EditControls.UIButton();
            ((System.ComponentModel.ISupportInitialize)(this.uiGroupBox1)).BeginInit();
            this.uiGroupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // label2
            // 
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.ForeColor = System.Drawing.SystemColors.ControlText;
            this.label2.Location = new System.Drawing.Point(8, 24);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(64, 20);
            this.label2.TabIndex = 9;
            this.label2.Text = "Serwer";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label4
            // 
            this.label4.BackColor = System.Drawing.Color.Transparent;
            this.label4.ForeColor = System.Drawing.SystemColors.ControlText;
            this.label4.Location = new System.Drawing.Point(16, 96);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(56, 20);
            this.label4.TabIndex = 15;
            this.label4.Text = "Baza";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label3
            // 
            this.label3.BackColor = System.Drawing.Color.Transparent;
            this.label3.ForeColor = System.Drawing.SystemColors.ControlText;
            this.label3.Location = new System.Drawing.Point(8, 48);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(64, 20);
            this.label3.TabIndex = 11;
            this.label3.Text = "Użytkownik";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label5
            // 
            this.label5.BackColor = System.Drawing.Color.Transparent;
            this.label5.ForeColor = System.Drawing.SystemColors.ControlText;
            this.label5.Location = new System.Drawing.Point(8, 72);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(64, 20);
            this.label5.TabIndex = 12;
            this.label5.Text = "Hasło";
            this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // uiGroupBox1
            // 
            this.uiGroupBox1.Controls.Add(this._uiDatabasesComboBox);
            this.uiGroupBox1.Controls.Add(this._uiPasswordTextBox);
            this.uiGroupBox1.Controls.Add(this._uiLoginTextBox);
            this.uiGroupBox1.Controls.Add(this._uiServersComboBox);
            this.uiGroupBox1.Controls.Add(this.label5);
            this.uiGroupBox1.Controls.Add(this.label3);
            this.uiGroupBox1.Controls.Add(this.label4);
            this.uiGroupBox1.Controls.Add(this.label2);
            this.uiGroupBox1.Controls.Add(this._uiCheckConnectionButton);
            this.uiGroupBox1.Location = new System.Drawing.Point(8, 8);
            this.uiGroupBox1.Name = "uiGroupBox1";
            this.uiGroupBox1.Size = new System.Drawing.Size(392, 168);
            this.uiGroupBox1.TabIndex = 17;
            this.uiGroupBox1.Text = "Baza danych";
            this.uiGroupBox1.VisualStyle = Janus.Windows.UI.Dock.PanelVisualStyle.Office2003;
            // 
            // _uiDatabasesComboBox
            // 
            this._uiDatabasesComboBox.Location = new System.Drawing.Point(80, 96);
            this._uiDatabasesComboBox.Name = "_uiDatabasesComboBox";
            this._uiDatabasesComboBox.Size = new System.Drawing.Size(296, 20);
            this._uiDatabasesComboBox.TabIndex = 19;
            this._uiDatabasesComboBox.VisualStyle = Janus.Windows.UI.VisualStyle.Office2003;
            this._uiDatabasesComboBox.SelectedItemChanged += new System.EventHandler(this._uiDatabasesComboBox_SelectedItemChanged);
            this._uiDatabasesComboBox.DroppingDown += new System.ComponentModel.CancelEventHandler(this._uiDatabasesComboBox_DroppingDown);
            this._uiDatabasesComboBox.Enter += new System.EventHandler(this._uiDatabasesComboBox_Enter);
            // 
            // _uiPasswordTextBox
            // 
            this._uiPasswordTextBox.Location = new System.Drawing.Point(80, 72);
            this._uiPasswordTextBox.Name = "_uiPasswordTextBox";
            this._uiPasswordTextBox.PasswordChar = '*';
            this._uiPasswordTextBox.Size = new System.Drawing.Size(296, 20);
            this._uiPasswordTextBox.TabIndex = 18;
            this._uiPasswordTextBox.TextAlignment = Janus.Windows.GridEX.TextAlignment.Near;
            this._uiPasswordTextBox.VisualStyle = Janus.Windows.GridEX.VisualStyle.Office2003;
            // 
            // _uiLoginTextBox
            // 
            this._uiLoginTextBox.Location = new System.Drawing.Point(80, 48);
            this._uiLoginTextBox.Name = "_uiLoginTextBox";
            this._uiLoginTextBox.Size = new System.Drawing.Size(296, 20);
            this._uiLoginTextBox.TabIndex = 17;
            this._uiLoginTextBox.TextAlignment = Janus.Windows.GridEX.TextAlignment.Near;
            this._uiLoginTextBox.VisualStyle = Janus.Windows.GridEX.VisualStyle.Office2003;
            // 
            // _uiServersComboBox
            // 
            this._uiServersComboBox.Location = new System.Drawing.Point(80, 24);
            this._uiServersComboBox.Name = "_uiServersComboBox";
            this._uiServersComboBox.Size = new System.Drawing.Size(296, 20);
            this._uiServersComboBox.TabIndex = 16;
            this._uiServersComboBox.VisualStyle = Janus.Windows.UI.VisualStyle.Office2003;
            this._uiServersComboBox.DroppingDown += new System.ComponentModel.CancelEventHandler(this._uiServersComboBox_DroppingDown);
            // 
            // _uiCheckConnectionButton
            // 
            this._uiCheckConnectionButton.Location = new System.Drawing.Point(240, 128);
            this._uiCheckConnectionButton.Name = "_uiCheckConnectionButton";
            this._uiCheckConnectionButton.Size = new System.Drawing.Size(136, 23);
            this._uiCheckConnectionButton.TabIndex = 20;
            this._uiCheckConnectionButton.Text = "&Sprawdź połączenie";
            this._uiCheckConnectionButton.Click += new System.EventHandler(this._uiCheckConnectionButton_Click);
            // 
            // _uiCancelButton
            // 
            this._uiCancelButton.Location = new System.Drawing.Point(328, 184);
            this._uiCancelButton.Name = "_uiCancelButton";
            this._uiCancelButton.Size = new System.Drawing.Size(75, 23);
            this._uiCancelButton.TabIndex = 18;
            this._uiCancelButton.Text = "&Anuluj";
            this._uiCancelButton.Click += new System.EventHandler(this._uiCancelButton_Click);
            // 
            // _uiOkButton
            // 
            this._uiOkButton.Location = new System.Drawing.Point(248, 184);
            this._uiOkButton.Name = "_uiOkButton";
            this._uiOkButton.Size = new System.Drawing.Size(75, 23);
            this._uiOkButton.TabIndex = 19;
            this._uiOkButton.Text = "&OK";
            this._uiOkButton.Click += new System.EventHandler(this._uiOkButton_Click);
            // 
            // DBSettingsForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(193)))), ((int)(((byte)(210)))), ((int)(((byte)(238)))));
            this.ClientSize = new System.Drawing.Size(410, 216);
            this.Controls.Add(this._uiOkButton);
            this.Controls.Add(this._uiCancelButton);
            this.Controls.Add(this.uiGroupBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DBSettingsForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Ustawienia - Baza danych";
            this.Load += new System.EventHandler(this.DBSettingsForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.uiGroupBox1)).EndInit();
            this.uiGroupBox1.ResumeLayout(false);
            this.uiGroupBox1.PerformLayout();
            this.ResumeLayout(false);

        }
		#endregion

		/// <summary>
		/// Builds a connection string from _server, _login, _password and _database with pooling
		/// off and this machine's name as workstation ID. UserID is set unconditionally, so the
		/// string uses SQL authentication; an empty password leaves the Password key out entirely.
		/// </summary>
		private string sqlConnection()
		{
			//
			//Connection string to the OperatorDb database on MSSQL server
			//
			SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder();
			builder.WorkstationID = Environment.MachineName;
			builder.Pooling = false;
			builder.PacketSize = 4096;
			builder.UserID = _login;
			if (_password != "")
			{
				builder.Password = _password;
			}
			builder.DataSource = _server;
			builder.PersistSecurityInfo = false;
			builder.InitialCatalog = _database;
			return builder.ConnectionString;
		}

        private void fillServers()
        {
            this.Cursor = Cursors.WaitCursor;

            // The runtime's major version selects the path: on versions 2 and 4
            // SqlDataSourceEnumerator.Instance is reached by reflection and GetDataSources returns
            // a DataTable; on any other version the SQLDMO COM object lists the servers.
            if (Environment.Version.Major == 2 || Environment.Version.Major == 4)
            {
                try
                {
                    // If the type name cannot be resolved, Type.GetType returns null and the
                    // chained call throws; the catch below turns that into the message box.
                    object sqlListObject = Type.GetType("System.Data.Sql.SqlDataSourceEnumerator, System.Data, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089").GetProperty("Instance", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static).GetValue(null, null);
                    DataTable dataSources = (DataTable)(sqlListObject.GetType().GetMethod("GetDataSources").Invoke(sqlListObject, null));

                    foreach (DataRow row in dataSources.Rows)
                    {
                        // Named instances become "SERVER\INSTANCE": ServerName "DB1" with
                        // InstanceName "SQLEXPRESS" gives "DB1\SQLEXPRESS", while a DBNull
                        // instance leaves "DB1".
                        string serwer = row["ServerName"].ToString();
                        if (row["InstanceName"] != System.DBNull.Value)
                        {
                            serwer += @"\" + row["InstanceName"].ToString();
                        }
                        _uiServersComboBox.Items.Add(serwer);
                    }
                }
                catch (Exception)
                {
                    MessageBox.Show("Wystąpił problem podczas pobierania listy dostępnych serwerów");
                }
            }
            else
            {
                try
                {
                    SQLDMO.ApplicationClass oApp = new SQLDMO.ApplicationClass();
                    NameList oNameLst = oApp.ListAvailableSQLServers();

                    // SQLDMO's NameList is indexed from 1, so loop index i reads Item(i + 1); null
                    // entries are skipped.
                    for (int i = 0; i < oNameLst.Count; i++)
                    {
                        object servObj = oNameLst.Item(i + 1);
                        if (servObj != null)
                        {
                            _uiServersComboBox.Items.Add(servObj);
                        }
                    }
                }
                catch (Exception)
                {
                    MessageBox.Show("Wystąpił problem podczas pobierania listy dostępnych serwerów");
                }
            }
            // The cursor is restored after either path, including after an error message.
            this.Cursor = Cursors.Arrow;
            // The notice is set as the combo's text, not added as an item, so the list itself
            // stays empty.
            if (_uiServersComboBox.Items.Count == 0)
            {
                _uiServersComboBox.Text = "<Brak dostępnych serwerów SQL>";
            }
        }

		/// <summary>
		/// Zdarzenie, w którym można zmienić decyzję o braku poprawnego połączenia, w przypadku, gdy program próbuje ustawić połączenie z bazą danych, która nie istnieje (return -1)
		/// </summary>
		public event CancelEventHandler DatabaseNotExist;

		/// <summary>
		/// Funkcja Pobiera listę dostępnych baz danych na serwerze
		/// </summary>
		private void LoadDatabases()
		{
			//Przypisanie wartości ostatnio dostarczonych kluczowych danych
			this._lastServer = this._uiServersComboBox.Text;
			// Inputs are recorded before the fetch so the DroppingDown handler can skip reloading
			// while they stay unchanged.
			this._lastLogin = this._uiLoginTextBox.Text;
			this._lastPassword = this._uiPasswordTextBox.Text;

			// The typed database name is kept aside because Items.Clear below empties the list; it
			// is put back at the end.
			string  currentDatabase = this._uiDatabasesComboBox.Text;

			System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;

			this._uiDatabasesComboBox.Items.Clear();
			
			//Uzyskanie wartości krytycznych potrzebnych do poprawnego połączenia
			this._server = this._uiServersComboBox.Text;
			this._login = this._uiLoginTextBox.Text;
			this._password = this._uiPasswordTextBox.Text;
			// The test connects to master, so it checks server and credentials independently of
			// whichever database is selected.
			this._database = "master";

		    string error = "";

            // test returns 1 on success; any other code shows its mapped message and the list
            // stays empty.
            int res = this.test(ref error, this.sqlConnection());
			if(res != 1)
			{
				MessageBox.Show(PodajKomunikatBledu(res) + "\n\rDostepne bazy danych nie mogą zostac wyświetlone.", "Ustawienia bazy danych");
				// Forgets the server, so the next drop-down with the same values tries again.
				this._lastServer = null;
				return;
			}

			// A fresh connection object is built from the same string, because test closes the one
			// it opened in its finally block.
			this.connection = new System.Data.SqlClient.SqlConnection(this.sqlConnection());
			DataTable dbs = this.GetDatabases();

			// The placeholder is appended only when at least one database was listed.
			if(dbs.Rows.Count > 0)
			{
				for(int x = 0; x < dbs.Rows.Count; x++)
				{
                    this._uiDatabasesComboBox.Items.Add(dbs.Rows[x]["Nazwa"].ToString());
				}

				if (AddEmptyDatabase)
				{
					this._uiDatabasesComboBox.Items.Add(_emptyDatabeseName);
				}				
				System.Windows.Forms.Cursor.Current = Cursors.Default;
			}
			else
				System.Windows.Forms.Cursor.Current = Cursors.Default;
			// Restores the typed text; if that name is not in the new list it remains as free
			// text.
			this._uiDatabasesComboBox.Text = currentDatabase;
		}
		//
		//Metoda GetDatabases - pobiera tablicę dostępnych baz danych
		//
		private System.Data.DataTable GetDatabases()
		{
			//
			//SQL command to get all databeses
			//			   
			//Declaring Tabele and Columns
			DataColumn nameColumn = new DataColumn("Nazwa", Type.GetType("System.String"));

			// One string column named "Nazwa", which LoadDatabases reads back by that name.
			DataTable databasesTable = new DataTable();
			databasesTable.Columns.Add(nameColumn);
			
			System.Data.DataRow databaseRow;

			System.Data.SqlClient.SqlCommand databasesCommand = new SqlCommand();
			databasesCommand.CommandType = CommandType.StoredProcedure;
			databasesCommand.Connection = this.connection;
			// sp_helpdb is run without arguments; only the "name" column of each returned row is
			// copied.
			databasesCommand.CommandText = "sp_helpdb";//Script sp_helpdb return list of databases on SQL Server
			
			//Export list of databases to Table databasesTable
			try
			{
				// Opens only if needed; the finally block closes the connection on both the
				// success and error paths.
				if(this.connection.State != System.Data.ConnectionState.Open)
					this.connection.Open();
				System.Data.SqlClient.SqlDataReader dbs = databasesCommand.ExecuteReader();
				while(dbs.Read())
				{
					databaseRow = databasesTable.NewRow();
					databaseRow["Nazwa"] = dbs["name"].ToString();
					databasesTable.Rows.Add(databaseRow);
				}
				return databasesTable;
			}
			catch(Exception dbsEx)
			{
				// After the message the table is still returned, holding any rows read before the
				// failure.
				MessageBox.Show("Wystąpił problem podczas pobierania listy baz danych.\n\r" + dbsEx.Message, "Ustawienia bazy danych");
			}
			finally 
			{
				this.connection.Close();
			} 
			return databasesTable;
		}

        /// <summary>
        /// Codes: 1 success; -1 database missing; -2 login rejected; -3 DNS lookup failed
        /// unexpectedly; -4 host found but no default instance; -5 host not found; -6 host found
        /// but named instance not; -7 no rights to an existing database; 0 anything else. Only
        /// SqlException is caught, so other exceptions reach the caller after the finally block.
        /// The first error in ex.Errors that matches a branch decides the code; ConnectionError
        /// receives the full exception text.
        /// </summary>
        private int test(ref string ConnectionError, string connectionString)
		{//
            //Sprawdzanie połączenia i wyświetlenie komunikatu o błędzie w zmiennej ConnectionError
            //i zwracanie numeru zgłoszonego błędu
            //
            //
			//
			//1 - wszystko jest OK
			//Numery od -1 do -7 - najczęściej Błędy Bazy danych
			//0 - one to Error, nieprzewidywany w aplikacji
            try
            {
                this.connection = new System.Data.SqlClient.SqlConnection(connectionString);
                if (this.connection.State != System.Data.ConnectionState.Open)
                {
                    this.connection.Open();
                }
                System.Data.SqlClient.SqlCommand command = new System.Data.SqlClient.SqlCommand("print 'testing connection ...'", this.connection);
                command.ExecuteNonQuery();
                return 1;
            }
            catch (System.Data.SqlClient.SqlException ex)
            {
				ConnectionError = ex.ToString();
				//Numbers of error deciding which main reason occur
                try
                {
                    foreach (System.Data.SqlClient.SqlError err in ex.Errors)
                    {
                        if (err.Class == 11 && err.Number == 4060)//Cannot open specific databaes
                        {
							// Switches to master to check whether the chosen name exists: an
							// existing "Sales" without rights gives -7, a missing "Salse" gives
							// -1, and any failure of the check itself also ends in -1.
							_database = "master";

							// Połączenie z SQL Serverem
							System.Data.SqlClient.SqlConnection cnn = new System.Data.SqlClient.SqlConnection(this.sqlConnection());
							try
							{
								if(cnn.State != System.Data.ConnectionState.Open)
								{
									cnn.Open();
								}
								System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand("SELECT count(*) FROM sysdatabases where [name]=@databaseName", cnn);
                                cmd.Parameters.AddWithValue("@databaseName", this._uiDatabasesComboBox.Text);

                                object obj = cmd.ExecuteScalar();
                                // count(*) comes back boxed as int, so the cast is direct.
                                if (obj != null && (int)obj > 0)
                                {
                                    //Użytkownik ma dostęp do serwera, na którym znajduje się baza danych
                                    //ale nie posiada praw do klikniętej bazy
                                    return -7;
                                }
							}
							catch {}
							finally {
								try {
									// Restores _database to the combo text before the method
									// returns, so the master switch does not leak into Database or
									// later connection strings.
									_database = this._uiDatabasesComboBox.Text;
									cnn.Close();
								}
								catch {}
							}
							return -1;
                        }
                        if (err.Class == 14 && err.Number == 18456)//Error when Logging to server
                        {
                            return -2;
                        }
                        // The host part is looked up in DNS to tell a missing machine from a
                        // missing SQL Server: "DB1\SQLEXPRESS" with DB1 resolving gives -6, plain
                        // "DB1" resolving gives -4, and an unresolvable host gives -5 either way.
                        if (err.Class == 20)
                        {
                            //Brak połączenia z Serwerem
                            try
                            {
                                //Uzyskanie połączenia ze zdalnym komputerem jednak nie odnaleziono instancji SQL Serwera
                                //Uzyskanie połączenia ze zdalnym komputerem jednak sprawdzenie czy pojawiła się instancja
                                if (CzyPodanoInstancje(_server))
                                {
                                    //Z podaniem instancji
                                    if (SprawdzCzyIstniejeKomputer(PodajSerwerBezInstancji(_server)))
                                    {
                                        return -6;
                                    }
                                    return -5;
                                }

                                //Bez podania instancji

                                if (SprawdzCzyIstniejeKomputer(_server))
                                {
                                    return -4;
                                }
                                return -5;

                            }
                            catch (Exception){}
                            return -3;
                        
                        }
                    }
                }
                catch
                {
                }
            }
            finally
            {
                // Pooling is off, so a connection left open would keep its server session.
                this.connection.Close();
            }
			// Reached when no error matched any branch, or when the inspection loop itself threw.
			return 0;
		}
        /// <summary>
        /// Copies all four control texts, including the selected database, into the working fields
        /// before testing; LoadDatabases instead forces master.
        /// </summary>
        private int test(ref string ConnectionError)
		{//
			// Metoda pobiera wartości krytyczne i sprawdza czy połączenie jest poprawne
			//
			System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;

			//Serwer, użytkownik, hasło, bazyDanych
			//Uzyskanie wartości krytycznych potrzebnych do poprawnego połączenia
			this._server = this._uiServersComboBox.Text;
			this._login = this._uiLoginTextBox.Text;
			this._password = this._uiPasswordTextBox.Text;
            this._database = this._uiDatabasesComboBox.Text;
			
			// The wait cursor set above stays on after return; the Check Connection handler resets
			// it.
			return test(ref ConnectionError, this.sqlConnection());
		}
		/// <summary>
		/// True only when a backslash appears after the first character: "DB1\SQL" is true, while
		/// "\SQL" (index 0) and "DB1" are false.
		/// </summary>
		private bool CzyPodanoInstancje(string server)
		{
			if (server.IndexOf(@"\") > 0)
			{
				return true;
			}
			return false;
		}
		/// <summary>
		/// Returns the text before the first backslash: "DB1\SQLEXPRESS" gives "DB1", and a name
		/// without a backslash comes back whole.
		/// </summary>
		private string PodajSerwerBezInstancji(string server)
		{
			string[] server_temp = server.Split(new char[]{'\\'});
			if (server_temp.Length > 0)
			{
				return server_temp[0];
			}
			return "";
		}
		/// <summary>
		/// True when DNS returns at least one address for the host; a lookup failure counts as no
		/// machine.
		/// </summary>
		private bool SprawdzCzyIstniejeKomputer(string server)
		{
			//Pobranie listy adresów IP odnalezionych dla podanego hosta
			//Jeżeli nic nie zwróci oznacza to brak istnienia danego komputera
			try
			{
				// The host alone is looked up: "HOST,PORT" gives "HOST".
				if (System.Net.Dns.GetHostByName(server.Split(new char[]{','})[0]).AddressList.Length > 0)
				{
					return true;
				}
			}
			catch (System.Net.Sockets.SocketException)
			{
				// A name that does not resolve throws instead of giving an empty list.
			}
			return false;
		}
        /// <summary>
        /// Discards the error text; the OK button needs only the result code.
        /// </summary>
        private int test()
        {
			//
			//Zmieniona metoda przeciążająca metodę test. Umożliwia odwołanie się do skrótu a nie pełnej składni
			//Ułatwienie dla przycisku "OK"
			//
			string error = "";
			return test(ref error);
        }
		/// <summary>
		/// When true, OK warns that the application will close if the saved connection string
		/// differs from the one read at load.
		/// </summary>
		public bool ShowInfoAboutClosingApplication
		{
			get
			{
				return _showInfoAboutClosingApplication;
			}
			set
			{
				_showInfoAboutClosingApplication = value;
			}
		}

		#region EventHandlers
		//
		//Metoda ładująca okno z ustawieniami bazy danych
		//
		private void DBSettingsForm_Load(object sender, System.EventArgs e)
		{
			//Odczytanie ustawień z objektu DBSettings wykorzystanego w konstruktorze obiektu
			this._uiServersComboBox.Text = _config.Server;
			this._uiLoginTextBox.Text = _config.Login;
			this._uiPasswordTextBox.Text = _config.Password;
			this._uiDatabasesComboBox.Text = _config.Database;

			// Taken before any edits, so OK can tell whether the saved settings changed.
			this.stringConnection = _config.ConnectionString;
		}
		
		private void _uiCheckConnectionButton_Click(object sender, System.EventArgs e)
		{
			// Server, login and database are required, but the password may be empty; only the
			// first missing field, checked in that order, is reported.
			if (this._uiServersComboBox.Text.Length > 0
				&& this._uiLoginTextBox.Text.Length > 0
				&& this._uiDatabasesComboBox.Text.Length > 0)
			{
				int res;
				string error = "";
				
				res = this.test(ref error);
				// Resets the wait cursor that test(ref) leaves on.
				System.Windows.Forms.Cursor.Current = Cursors.Default;

				WyswietlKomunukatBleduPolaczenia(res, error);
            }
			else
			{
				if (this._uiServersComboBox.Text.Length == 0)
				{
					System.Windows.Forms.Cursor.Current = Cursors.Default;
					MessageBox.Show("Połączenie nie mogło zostać zainicjowane. Brak podanego Serwera. Uzupełnij dane i spróbuj ponownie.", "Błąd bazy danych.");
				}
				else if(this._uiLoginTextBox.Text.Length == 0)
				{
					System.Windows.Forms.Cursor.Current = Cursors.Default;
					MessageBox.Show("Połączenie nie mogło zostać zainicjowane. Brak podanego Użytkownika. Uzupełnij dane i spróbuj ponownie.", "Błąd bazy danych.");
				}
				else if (this._uiDatabasesComboBox.Text.Length == 0)
				{
					System.Windows.Forms.Cursor.Current = Cursors.Default;
                    MessageBox.Show("Połączenie nie mogło zostać zainicjowane. Brak podanej nazwy Bazy danych. Uzupełnij dane i spróbuj ponownie.", "Błąd bazy danych.");
				}	
			}
        }
        /// <summary>
        /// Maps the codes returned by test to messages; 0 and any unknown code give an empty
        /// string.
        /// </summary>
        private string PodajKomunikatBledu(int wynikTestu)
        {
            if (wynikTestu == 1)
            {
                return "Test zakończony pomyślnie.";
            }
            if (wynikTestu == -1)
            {
                return "Podana baza danych nie istnieje na serwerze.";
            }
            if (wynikTestu == -2)
            {
                return "Podany login/hasło nie są autoryzowane przez serwer.";
            }
            if (wynikTestu == -3)
            {
                return "Brak połączenia z serwerem.";
            }
            if (wynikTestu == -4)
            {
                return "Uzyskano połączenie ze zdalnym komputerem jednak nie odnaleziono na nim domyślnej instancji SQL Servera.";
            }
            if (wynikTestu == -5)
            {
                return "Nie odnaleziono zdalnego komputera.";
            }
            if (wynikTestu == -6)
            {
                return "Uzyskano połączenie ze zdalnym komputerem jednak nie odnaleziono na nim podanej instancji SQL Servera.";
            }
            if (wynikTestu == -7)
            {
                return "Podany użytkownik nie ma praw do wskazanej bazy.";
            }
            return "";
        }
        private void WyswietlKomunukatBleduPolaczenia(int wynikTestu, string komunikatBledu)
        {
			// Any nonzero code, including 1, shows its mapped message; 0 shows a generic failure,
			// with the raw exception text only when FullInformationAtConnectionTest is set.
			if (wynikTestu != 0)
			{
				MessageBox.Show(PodajKomunikatBledu(wynikTestu), "Diagnostyka połączenia");
			}
			else
			{
				if (FullInformationAtConnectionTest)
				{
					MessageBox.Show(string.Format("Połączenie nie udało się.\nSprawdź czy wprowadzone dane są poprawne. [{0}]", komunikatBledu));
				}
				else
				{
					MessageBox.Show("Połączenie nie udało się.\nSprawdź czy wprowadzone dane są poprawne.");
				}
			}
		}


		/// <summary>
		/// Saves when the test returns 1. For -1, a subscribed DatabaseNotExist handler receives
		/// Cancel preset to true and must clear it to let saving continue; without a subscriber the
		/// user is asked instead. Every other code, including 0, asks yes or no, and for 0 only the
		/// question text shows.
		/// </summary>
		private void _uiOkButton_Click(object sender, System.EventArgs e)
		{

			int ret = this.test();

			if (ret == -1)
			{
				if (DatabaseNotExist != null)
				{
					CancelEventArgs ce = new CancelEventArgs(true);
					DatabaseNotExist(this, ce);
					if (ce.Cancel)
					{
						return;
					}
				}
				else if (MessageBox.Show(PodajKomunikatBledu(ret) + " Czy chcesz zapisać podane dane", "Ustawienia bazy danych", MessageBoxButtons.YesNo, MessageBoxIcon.Warning)
					== DialogResult.No)
				{
					return;
				}
			}
			else if (ret != 1)
			{
				if (MessageBox.Show(PodajKomunikatBledu(ret) + "Czy chcesz zapisać podane dane", "Ustawienia bazy danych", MessageBoxButtons.YesNo, MessageBoxIcon.Warning)
					== DialogResult.No)
				{
					return;
				}
			}
		
			
			//Przekazanie do obiektu DBSettings informacji z kontrolek
			this._config.Server = this._uiServersComboBox.Text;
			this._config.Login = this._uiLoginTextBox.Text;
			this._config.Password = this._uiPasswordTextBox.Text;
			this._config.Database = this._uiDatabasesComboBox.Text;

			//Zapis do pliku 
			_config.SaveSettings();
			
			//Ustawienie wyniku dialogu na OK
			this.DialogResult = DialogResult.OK;

			if (_showInfoAboutClosingApplication)
			{
				//Bardzo proste sprawdzenie czy coś zmieniono - powoduje to,
				//że zawsze informuje o zamknięciu, nawet, gdy ponownie zostanie
				//wprowadzona te same ustawienia bazy danych
				if (this.stringConnection != this._config.ConnectionString)
				{
					MessageBox.Show("Ustawienia bazy danych zostały zmienione." + "\n" + "Aplikacja zostanie zamknięta.");
				}
			}
			//Ukrycie okna
			this.Close();            
		}

		/// <summary>
		/// When shown modally, setting DialogResult closes the dialog; a modeless form is closed
		/// directly.
		/// </summary>
		private void _uiCancelButton_Click(object sender, System.EventArgs e)
		{
			//Ukrycie okna
			if (this.Modal)
			{
				this.DialogResult = DialogResult.Cancel;
			}
			else
			{
				this.Close();
			}
		}

		private void _uiDatabasesComboBox_Enter(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Enumerates servers only on the first opening, since the list can be slow to build.
		/// </summary>
		private void _uiServersComboBox_DroppingDown(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (!_serwersFilled)
			{
				this.fillServers();
                _serwersFilled = true;
			}
		}
		/// <summary>
		/// Raised when the placeholder item is selected so the host can create a database and
		/// report its name.
		/// </summary>
		public event AddDatabeseEventHandler AddDatabese;
		private void _uiDatabasesComboBox_SelectedItemChanged(object sender, System.EventArgs e)
		{
			// If no handler is subscribed, or it leaves DatabaseAddedSuccessfully false, the
			// placeholder text is cleared; on success the new name is added and selected.
			if (this._uiDatabasesComboBox.Text == _emptyDatabeseName)
			{
				//Wywołanie zdarzenia dodania nowej bazy danyc
				AddDatabaseEventArgs te = new AddDatabaseEventArgs();
				if (AddDatabese != null)
					AddDatabese(this, te);
				if (te.DatabaseAddedSuccessfully)
				{
					Janus.Windows.EditControls.UIComboBoxItem ci = this._uiDatabasesComboBox.Items.Add(te.NewDataBaseName);
					this._uiDatabasesComboBox.SelectedItem = ci;
				}
				else
					this._uiDatabasesComboBox.Text = "";
			}
		}
		#endregion

		/// <summary>
		/// Requires server and login before fetching; a failed fetch nulls _lastServer inside
		/// LoadDatabases, so the next opening retries even with unchanged inputs.
		/// </summary>
		private void _uiDatabasesComboBox_DroppingDown(object sender, System.ComponentModel.CancelEventArgs e)
		{
			//Wyświetlenie dostępnych baz danych

            if (this._uiServersComboBox.Text.Length == 0)
            {
                System.Windows.Forms.Cursor.Current = Cursors.Default;
                MessageBox.Show("Brak podanego Serwera.\n\rDostępne bazy danych nie mogą zostać wyświetlone.", "Błąd bazy danych.");
                return;
            }
            else if (this._uiLoginTextBox.Text.Length == 0)
            {
                System.Windows.Forms.Cursor.Current = Cursors.Default;
                MessageBox.Show("Brak podanego Użytkownika.\n\rDostępne bazy danych nie mogą zostać wyświetlone.", "Błąd bazy danych.");
                return;
            }
            else
            {
                //Odświeżanie listy z bazami danych nastąpi tylko wtedy, kiedy zmieni się serwer
                //nazwa użytkownika lub hasło
                if (this._lastServer != this._uiServersComboBox.Text || this._lastLogin != this._uiLoginTextBox.Text ||
                    this._lastPassword != this._uiPasswordTextBox.Text)
                {
                    LoadDatabases();
                }
            }
        }
    }

    /// <summary>
	/// Events' arg and delegate for adding database event
	/// </summary>
	public class AddDatabaseEventArgs : System.EventArgs
	{
		/// <summary>
		/// Filled in by the AddDatabese handler; the defaults (null name, false flag) make the
		/// dialog clear its database selection.
		/// </summary>
		private string _newDataBaseName;
		public string NewDataBaseName
		{
			get { return _newDataBaseName; }
			set { _newDataBaseName = value; }

		}public AddDatabaseEventArgs()
		{
		}
		private bool _databaseAddedSuccessfully;

		public bool DatabaseAddedSuccessfully
		{
			get { return _databaseAddedSuccessfully; }
			set { _databaseAddedSuccessfully = value; }
		}
	}
}
