// Part of the SQL Server stand-in (see TdsServer.cs): the logins, databases and tables named by
// its XML file, with the rows it keeps in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace SqlServerStandIn
{
	/// <summary>
	/// What the server file names:
	/// &lt;Server&gt;
	///   &lt;Login Name="example" Password="secret" /&gt;
	///   &lt;Database Name="ExampleDb" Logins="example"&gt;
	///     &lt;Table Name="ErrorLog"&gt;
	///       &lt;Column Name="Id" Type="uniqueidentifier" /&gt;
	///       &lt;Column Name="Data" Type="nvarchar(max)" /&gt;
	///     &lt;/Table&gt;
	///   &lt;/Database&gt;
	/// &lt;/Server&gt;
	/// Column types are int, uniqueidentifier, nvarchar(n) and nvarchar(max). Logins is a
	/// comma-separated list; master is open to every login.
	/// </summary>
	public class ServerModel
	{
		public const string Master = "master";
		public readonly Dictionary<string, string> Logins = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		public readonly List<Database> Databases = new List<Database>();

		public static ServerModel Load(string path)
		{
			XmlDocument document = new XmlDocument();
			document.Load(path);
			ServerModel model = new ServerModel();
			foreach (XmlElement login in document.DocumentElement.SelectNodes("Login"))
			{
				model.Logins[login.GetAttribute("Name")] = login.GetAttribute("Password");
			}
			foreach (XmlElement db in document.DocumentElement.SelectNodes("Database"))
			{
				Database database = new Database(db.GetAttribute("Name"), db.GetAttribute("Logins").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(l => l.Trim()));
				foreach (XmlElement t in db.SelectNodes("Table"))
				{
					Table table = new Table(t.GetAttribute("Name"));
					foreach (XmlElement c in t.SelectNodes("Column"))
					{
						table.Columns.Add(new Column(c.GetAttribute("Name"), c.GetAttribute("Type")));
					}
					database.Tables.Add(table);
				}
				model.Databases.Add(database);
			}
			return model;
		}

		/// <summary>
		/// The configured databases and master.
		/// </summary>
		public IEnumerable<string> DatabaseNames
		{
			get { return new[] { Master }.Concat(Databases.Select(d => d.Name).Where(n => !n.Equals(Master, StringComparison.OrdinalIgnoreCase))); }
		}

		public Database Find(string name)
		{
			return Databases.FirstOrDefault(d => d.Name.Equals(name, StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>
		/// False also for a database that does not exist.
		/// </summary>
		public bool MayUse(string login, string database)
		{
			if (database.Equals(Master, StringComparison.OrdinalIgnoreCase))
			{
				return true;
			}
			Database db = Find(database);
			return db != null && db.Logins.Contains(login);
		}
	}

	public class Database
	{
		public Database(string name, IEnumerable<string> logins)
		{
			Name = name;
			Logins = new HashSet<string>(logins, StringComparer.OrdinalIgnoreCase);
		}

		public string Name { get; }
		public HashSet<string> Logins { get; }
		public List<Table> Tables { get; } = new List<Table>();

		public Table Find(string name)
		{
			return Tables.FirstOrDefault(t => t.Name.Equals(name, StringComparison.OrdinalIgnoreCase));
		}
	}

	public class Table
	{
		public Table(string name)
		{
			Name = name;
		}

		public string Name { get; }
		public List<Column> Columns { get; } = new List<Column>();
		public List<object[]> Rows { get; } = new List<object[]>();
	}

	public enum ColumnType { Int, UniqueIdentifier, NVarChar }

	public class Column
	{
		/// <summary>
		/// nvarchar(max) has a MaxLength of -1.
		/// </summary>
		public Column(string name, string type)
		{
			Name = name;
			type = type.Trim().ToLowerInvariant();
			if (type == "int")
			{
				Type = ColumnType.Int;
			}
			else if (type == "uniqueidentifier")
			{
				Type = ColumnType.UniqueIdentifier;
			}
			else if (type.StartsWith("nvarchar(") && type.EndsWith(")"))
			{
				Type = ColumnType.NVarChar;
				string length = type.Substring(9, type.Length - 10);
				MaxLength = length == "max" ? -1 : int.Parse(length);
			}
			else
			{
				throw new FormatException("Unsupported column type: " + type);
			}
		}

		public string Name { get; }
		public ColumnType Type { get; }
		public int MaxLength { get; }
	}
}
