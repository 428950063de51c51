// SQL Server stand-in: no SQL Server runs on this machine and no registry serves one. This is a
// plain stand-in that lets PelveVia's database code run against Mono's SqlClient, not a database
// engine. It speaks enough TDS 7.4 on 127.0.0.1 for what that code sends: PRELOGIN without
// encryption, LOGIN7 checked against the logins and databases of its XML file (ServerModel), SQL
// batches of `print '...'` and `select * from [T]` (with the SET FMTONLY / NO_BROWSETABLE framing
// SqlDataAdapter.FillSchema adds), and the RPCs sp_helpdb and sp_executesql for the count over
// sysdatabases and the INSERT of SqlCommandBuilder. Rows live in memory. Anything else gets an
// error message. Each statement served is written to Log.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace SqlServerStandIn
{
	public class TdsServer : IDisposable
	{
		private readonly ServerModel model;
		private readonly TcpListener listener;
		private readonly List<TcpClient> clients = new List<TcpClient>();
		private Thread acceptThread;

		public TdsServer(ServerModel model, int port)
		{
			this.model = model;
			// Binds only the loopback address, so unlike SQL Server it takes no connections from
			// other machines; given port 0, the system picks a free port, which Port reports once
			// Start has run.
			listener = new TcpListener(IPAddress.Loopback, port);
		}

		public TextWriter Log { get; set; } = Console.Out;

		public int Port
		{
			get { return ((IPEndPoint)listener.LocalEndpoint).Port; }
		}

		public void Start()
		{
			listener.Start();
			acceptThread = new Thread(Accept) { IsBackground = true, Name = "TDS accept" };
			acceptThread.Start();
		}

		private void Accept()
		{
			while (true)
			{
				TcpClient client;
				try
				{
					client = listener.AcceptTcpClient();
				}
				catch (Exception)
				{
					return;
				}
				lock (clients)
				{
					clients.Add(client);
				}
				new Thread(() => new Session(this, model, client).Run()) { IsBackground = true, Name = "TDS session" }.Start();
			}
		}

		internal void Write(string line)
		{
			lock (this)
			{
				Log.WriteLine(line);
				Log.Flush();
			}
		}

		public void Dispose()
		{
			listener.Stop();
			lock (clients)
			{
				foreach (TcpClient client in clients)
				{
					client.Close();
				}
				clients.Clear();
			}
		}
	}

	internal class Session
	{
		private const byte SqlBatch = 0x01, Rpc = 0x03, Reply = 0x04, Attention = 0x06, Login7 = 0x10, PreLogin = 0x12;
		private const ushort DoneMore = 0x01, DoneError = 0x02, DoneCount = 0x10, DoneAttention = 0x20;
		private const int ProcIdExecuteSql = 10;
		private static readonly Regex Statement = new Regex(
			@"\G\s*(?:(?<set>set\s+(?<option>fmtonly|no_browsetable)\s+(?<value>on|off))|print\s+'(?<print>(?:[^']|'')*)'|select\s+\*\s+from\s+\[(?<select>(?:[^\]]|\]\])+)\])\s*;?",
			RegexOptions.IgnoreCase);
		private static readonly Regex CountDatabases = new Regex(
			@"^\s*select\s+count\(\*\)\s+from\s+sysdatabases\s+where\s+\[name\]\s*=\s*(?<param>@\w+)\s*;?\s*$", RegexOptions.IgnoreCase);
		private static readonly Regex Insert = new Regex(
			@"^\s*insert\s+into\s+\[(?<table>(?:[^\]]|\]\])+)\]\s*\((?<columns>[^)]*)\)\s*values\s*\((?<values>[^)]*)\)\s*;?\s*$", RegexOptions.IgnoreCase);

		private readonly TdsServer server;
		private readonly ServerModel model;
		private readonly TcpClient client;
		private readonly NetworkStream stream;
		private int packetSize = 4096;
		private string login;
		private string database;

		public Session(TdsServer server, ServerModel model, TcpClient client)
		{
			this.server = server;
			this.model = model;
			this.client = client;
			stream = client.GetStream();
		}

		public void Run()
		{
			try
			{
				byte type;
				byte[] message;
				while (ReadMessage(out type, out message))
				{
					Tokens reply = new Tokens();
					bool close = false;
					try
					{
						close = Handle(type, message, reply);
					}
					catch (Exception ex)
					{
						reply = new Tokens();
						// Where SQL Server would send its own error number, every failure in
						// serving a request becomes error 50000 at severity 16 with this text, and
						// the session stays open for the next request.
						reply.Message(0xAA, 50000, 16, "The SQL Server stand-in could not serve this request: " + ex.Message);
						reply.Done(0xFD, DoneError, 0);
					}
					WriteMessage(reply.ToArray());
					if (close)
					{
						break;
					}
				}
			}
			catch (IOException)
			{
			}
			catch (ObjectDisposedException)
			{
			}
			finally
			{
				client.Close();
			}
		}

		/// <summary>
		/// Returns true when the connection is to be closed after the reply.
		/// </summary>
		private bool Handle(byte type, byte[] message, Tokens reply)
		{
			switch (type)
			{
				case PreLogin:
					server.Write("PRELOGIN");
					reply.Raw(PreLoginReply());
					return false;
				case Login7:
					return !LogIn(new Reader(message), reply);
				case SqlBatch:
					Reader batch = new Reader(message);
					batch.SkipAllHeaders();
					RunBatch(batch.Chars(batch.Remaining / 2), reply);
					return false;
				case Rpc:
					RunRpc(new Reader(message), reply);
					return false;
				case Attention:
					reply.Done(0xFD, DoneAttention, 0);
					return false;
				default:
					throw new NotSupportedException("packet type " + type);
			}
		}

		/// <summary>
		/// VERSION, ENCRYPTION = not supported (so no TLS follows), INSTOPT and MARS off.
		/// </summary>
		private static byte[] PreLoginReply()
		{
			// ENCRYPTION is always answered as not supported, so unlike SQL Server no TLS is ever
			// negotiated, and a client that requires encryption cannot connect.
			byte[][] options = { new byte[] { 15, 0, 0x07, 0xD0, 0, 0 }, new byte[] { 2 }, new byte[] { 0 }, new byte[] { 0 } };
			byte[] tokens = { 0x00, 0x01, 0x02, 0x04 };
			MemoryStream ms = new MemoryStream();
			int offset = options.Length * 5 + 1;
			for (int i = 0; i < options.Length; i++)
			{
				ms.WriteByte(tokens[i]);
				ms.WriteByte((byte)(offset >> 8));
				ms.WriteByte((byte)offset);
				ms.WriteByte(0);
				ms.WriteByte((byte)options[i].Length);
				offset += options[i].Length;
			}
			ms.WriteByte(0xFF);
			foreach (byte[] option in options)
			{
				ms.Write(option, 0, option.Length);
			}
			return ms.ToArray();
		}

		private bool LogIn(Reader r, Tokens reply)
		{
			r.Position = 8;
			int requestedPacketSize = r.Int32();
			string user = r.Field(40);
			string password = Unscramble(r.Field(44));
			string requestedDatabase = r.Field(68);
			if (requestedDatabase == "")
			{
				requestedDatabase = ServerModel.Master;
			}
			server.Write("LOGIN " + user + " to " + requestedDatabase);
			string expected;
			if (!model.Logins.TryGetValue(user, out expected) || expected != password)
			{
				reply.Message(0xAA, 18456, 14, "Login failed for user '" + user + "'.");
				reply.Done(0xFD, DoneError, 0);
				return false;
			}
			if (!model.MayUse(user, requestedDatabase))
			{
				reply.Message(0xAA, 4060, 11, "Cannot open database \"" + requestedDatabase + "\" requested by the login. The login failed.");
				reply.Message(0xAA, 18456, 14, "Login failed for user '" + user + "'.");
				reply.Done(0xFD, DoneError, 0);
				return false;
			}
			login = user;
			database = model.DatabaseNames.First(n => n.Equals(requestedDatabase, StringComparison.OrdinalIgnoreCase));
			if (requestedPacketSize >= 512 && requestedPacketSize <= 32767)
			{
				packetSize = requestedPacketSize;
			}
			reply.EnvChange(1, Tokens.BVarChar(database), Tokens.BVarChar(ServerModel.Master));
			reply.EnvChange(7, Tokens.BVarByte(Tokens.Collation), Tokens.BVarByte(new byte[0]));
			reply.EnvChange(4, Tokens.BVarChar(packetSize.ToString()), Tokens.BVarChar(packetSize.ToString()));
			reply.LoginAck();
			reply.Done(0xFD, 0, 0);
			return true;
		}

		/// <summary>
		/// LOGIN7 passwords have each byte's nibbles swapped and then XORed with 0xA5.
		/// </summary>
		private static string Unscramble(string scrambled)
		{
			byte[] bytes = Encoding.Unicode.GetBytes(scrambled);
			for (int i = 0; i < bytes.Length; i++)
			{
				int b = bytes[i] ^ 0xA5;
				bytes[i] = (byte)(((b << 4) & 0xF0) | ((b >> 4) & 0x0F));
			}
			return Encoding.Unicode.GetString(bytes);
		}

		private void RunBatch(string text, Tokens reply)
		{
			server.Write("BATCH " + text.Trim());
			bool formatOnly = false, browse = false;
			List<Action<ushort>> results = new List<Action<ushort>>();
			int position = 0;
			// Only SET FMTONLY or NO_BROWSETABLE, PRINT and SELECT * FROM [T] are parsed. Each
			// result is queued and only written after the whole text has matched, so a batch with
			// any other statement sends no result at all, just the error.
			for (Match m = Statement.Match(text, 0); m.Success && m.Length > 0; m = Statement.Match(text, position))
			{
				position = m.Index + m.Length;
				if (m.Groups["set"].Success)
				{
					bool on = m.Groups["value"].Value.Equals("on", StringComparison.OrdinalIgnoreCase);
					if (m.Groups["option"].Value.Equals("fmtonly", StringComparison.OrdinalIgnoreCase))
					{
						formatOnly = on;
					}
					else
					{
						browse = on;
					}
				}
				else if (m.Groups["print"].Success)
				{
					string printed = m.Groups["print"].Value.Replace("''", "'");
					results.Add(more => { reply.Message(0xAB, 0, 0, printed); reply.Done(0xFD, more, 0); });
				}
				else
				{
					Table table = FindTable(m.Groups["select"].Value.Replace("]]", "]"));
					bool metadataOnly = formatOnly, keyInfo = browse;
					results.Add(more => Select(table, metadataOnly, keyInfo, more, reply));
				}
			}
			if (text.Substring(position).Trim().Length > 0)
			{
				throw new NotSupportedException("statement '" + text.Substring(position).Trim() + "'");
			}
			for (int i = 0; i < results.Count; i++)
			{
				results[i](i < results.Count - 1 ? DoneMore : (ushort)0);
			}
			if (results.Count == 0)
			{
				reply.Done(0xFD, 0, 0);
			}
		}

		private Table FindTable(string name)
		{
			Database db = model.Find(database);
			Table table = db == null ? null : db.Find(name);
			if (table == null)
			{
				throw new InvalidOperationException("Invalid object name '" + name + "'.");
			}
			return table;
		}

		/// <summary>
		/// The table's rows, or under FMTONLY only its columns; with NO_BROWSETABLE also the table
		/// and column names (TABNAME, COLINFO) that SqlCommandBuilder needs.
		/// </summary>
		private static void Select(Table table, bool metadataOnly, bool keyInfo, ushort more, Tokens reply)
		{
			reply.ColumnMetadata(table.Columns);
			if (keyInfo)
			{
				reply.TableName(table.Name);
				reply.ColumnInfo(table.Columns.Count);
			}
			int count = 0;
			if (!metadataOnly)
			{
				lock (table)
				{
					foreach (object[] row in table.Rows)
					{
						reply.Row(table.Columns, row);
						count++;
					}
				}
			}
			reply.Done(0xFD, (ushort)(more | (metadataOnly ? 0 : DoneCount)), count);
		}

		private void RunRpc(Reader r, Tokens reply)
		{
			r.SkipAllHeaders();
			int nameLength = r.UInt16();
			// Of the procedure ids, only the one for sp_executesql is known; any other id gets the
			// name ? and is refused below.
			string procedure = nameLength == 0xFFFF ? (r.UInt16() == ProcIdExecuteSql ? "sp_executesql" : "?") : r.Chars(nameLength);
			r.UInt16();
			List<KeyValuePair<string, object>> parameters = new List<KeyValuePair<string, object>>();
			while (r.Remaining > 0)
			{
				string name = r.Chars(r.Byte());
				r.Byte();
				parameters.Add(new KeyValuePair<string, object>(name, r.Value()));
			}
			if (procedure.Equals("sp_helpdb", StringComparison.OrdinalIgnoreCase))
			{
				server.Write("RPC sp_helpdb");
				List<Column> columns = new List<Column> { new Column("name", "nvarchar(128)") };
				string[] names = model.DatabaseNames.ToArray();
				reply.ColumnMetadata(columns);
				foreach (string name in names)
				{
					reply.Row(columns, new object[] { name });
				}
				// SQL Server's sp_helpdb also returns size, owner, id, creation date, status and
				// compatibility level; here there is only the name column, with one row for each
				// name that DatabaseNames yields.
				reply.Done(0xFF, DoneMore | DoneCount, names.Length);
			}
			else if (procedure.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase) && parameters.Count > 0)
			{
				string statement = (string)parameters[0].Value;
				server.Write("RPC sp_executesql " + statement.Trim());
				// Skips the statement and the parameter declarations, so the declared types are
				// never checked against the values.
				Dictionary<string, object> values = parameters.Skip(2).ToDictionary(p => p.Key, p => p.Value, StringComparer.OrdinalIgnoreCase);
				ExecuteSql(statement, values, reply);
			}
			else
			{
				throw new NotSupportedException("procedure '" + procedure + "'");
			}
			reply.ReturnStatus(0);
			reply.Done(0xFE, 0, 0);
		}

		private void ExecuteSql(string statement, Dictionary<string, object> values, Tokens reply)
		{
			Match m = CountDatabases.Match(statement);
			if (m.Success)
			{
				string name = Convert.ToString(values[m.Groups["param"].Value]);
				List<Column> columns = new List<Column> { new Column("", "int") };
				reply.ColumnMetadata(columns);
				// Counts only master and the configured databases; SQL Server's sysdatabases also
				// lists tempdb, model and msdb, so for those names this gives 0 where SQL Server
				// gives 1.
				reply.Row(columns, new object[] { model.DatabaseNames.Count(n => n.Equals(name, StringComparison.OrdinalIgnoreCase)) });
				reply.Done(0xFF, DoneMore | DoneCount, 1);
				return;
			}
			m = Insert.Match(statement);
			if (!m.Success)
			{
				throw new NotSupportedException("statement '" + statement.Trim() + "'");
			}
			Table table = FindTable(m.Groups["table"].Value.Replace("]]", "]"));
			string[] names = m.Groups["columns"].Value.Split(',').Select(c => c.Trim().TrimStart('[').TrimEnd(']').Replace("]]", "]")).ToArray();
			string[] parameters = m.Groups["values"].Value.Split(',').Select(v => v.Trim()).ToArray();
			// Columns the INSERT does not name stay null. No defaults, constraints or nvarchar(n)
			// length checks apply, though SQL Server enforces them. The row is kept only in memory
			// until the process ends.
			object[] row = new object[table.Columns.Count];
			for (int i = 0; i < names.Length; i++)
			{
				int index = table.Columns.FindIndex(c => c.Name.Equals(names[i], StringComparison.OrdinalIgnoreCase));
				if (index < 0)
				{
					throw new InvalidOperationException("Invalid column name '" + names[i] + "'.");
				}
				row[index] = values[parameters[i]];
			}
			lock (table)
			{
				table.Rows.Add(row);
			}
			reply.Done(0xFF, DoneMore | DoneCount, 1);
		}

		private bool ReadMessage(out byte type, out byte[] message)
		{
			MemoryStream payload = new MemoryStream();
			byte[] header = new byte[8];
			type = 0;
			while (true)
			{
				if (!ReadExactly(header))
				{
					message = null;
					return false;
				}
				type = header[0];
				byte[] data = new byte[((header[2] << 8) | header[3]) - 8];
				if (!ReadExactly(data))
				{
					message = null;
					return false;
				}
				payload.Write(data, 0, data.Length);
				if ((header[1] & 0x01) != 0)
				{
					message = payload.ToArray();
					return true;
				}
			}
		}

		private bool ReadExactly(byte[] buffer)
		{
			int read = 0;
			while (read < buffer.Length)
			{
				int n = stream.Read(buffer, read, buffer.Length - read);
				if (n == 0)
				{
					return false;
				}
				read += n;
			}
			return true;
		}

		private void WriteMessage(byte[] payload)
		{
			int chunk = packetSize - 8;
			byte packetId = 1;
			for (int offset = 0; offset == 0 || offset < payload.Length; offset += chunk)
			{
				int length = Math.Min(chunk, payload.Length - offset);
				bool last = offset + length >= payload.Length;
				// Bytes 4 and 5, the SPID, stay 0, where SQL Server sends the session's id.
				byte[] header = { Reply, (byte)(last ? 1 : 0), (byte)((length + 8) >> 8), (byte)(length + 8), 0, 0, packetId++, 0 };
				stream.Write(header, 0, 8);
				stream.Write(payload, offset, length);
			}
			stream.Flush();
		}
	}

	/// <summary>
	/// Reads the little-endian fields of a client message.
	/// </summary>
	internal class Reader
	{
		private readonly byte[] data;

		public Reader(byte[] data)
		{
			this.data = data;
		}

		public int Position { get; set; }

		public int Remaining
		{
			get { return data.Length - Position; }
		}

		public byte Byte()
		{
			return data[Position++];
		}

		public int UInt16()
		{
			int value = data[Position] | (data[Position + 1] << 8);
			Position += 2;
			return value;
		}

		public int Int32()
		{
			int value = BitConverter.ToInt32(data, Position);
			Position += 4;
			return value;
		}

		public byte[] Bytes(int count)
		{
			byte[] bytes = new byte[count];
			Array.Copy(data, Position, bytes, 0, count);
			Position += count;
			return bytes;
		}

		public string Chars(int count)
		{
			return Encoding.Unicode.GetString(Bytes(count * 2));
		}

		/// <summary>
		/// A LOGIN7 string: its offset and length in characters stand at the given place.
		/// </summary>
		public string Field(int at)
		{
			int offset = data[at] | (data[at + 1] << 8);
			int length = data[at + 2] | (data[at + 3] << 8);
			return Encoding.Unicode.GetString(data, offset, length * 2);
		}

		public void SkipAllHeaders()
		{
			int start = Position;
			Position = start + Int32();
		}

		/// <summary>
		/// A parameter's TYPE_INFO and value: int, uniqueidentifier and nvarchar (with max).
		/// </summary>
		public object Value()
		{
			byte type = Byte();
			if (type == 0x26 || type == 0x24)
			{
				Byte();
				int length = Byte();
				if (length == 0)
				{
					return null;
				}
				byte[] bytes = Bytes(length);
				if (type == 0x24)
				{
					return new Guid(bytes);
				}
				return length == 1 ? bytes[0] : length == 2 ? BitConverter.ToInt16(bytes, 0) : length == 4 ? BitConverter.ToInt32(bytes, 0) : (object)BitConverter.ToInt64(bytes, 0);
			}
			if (type == 0xE7 || type == 0xEF)
			{
				int maxLength = UInt16();
				Bytes(5);
				if (maxLength != 0xFFFF)
				{
					int length = UInt16();
					return length == 0xFFFF ? null : Encoding.Unicode.GetString(Bytes(length));
				}
				long total = BitConverter.ToInt64(Bytes(8), 0);
				if (total == -1)
				{
					return null;
				}
				MemoryStream text = new MemoryStream();
				for (int chunk = Int32(); chunk != 0; chunk = Int32())
				{
					text.Write(Bytes(chunk), 0, chunk);
				}
				return Encoding.Unicode.GetString(text.ToArray());
			}
			throw new NotSupportedException("parameter type 0x" + type.ToString("X2"));
		}
	}

	/// <summary>
	/// Writes the tokens of a server reply.
	/// </summary>
	internal class Tokens
	{
		public static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
		private readonly MemoryStream ms = new MemoryStream();
		private readonly BinaryWriter w;

		public Tokens()
		{
			w = new BinaryWriter(ms, Encoding.Unicode);
		}

		public byte[] ToArray()
		{
			w.Flush();
			return ms.ToArray();
		}

		public void Raw(byte[] bytes)
		{
			w.Write(bytes);
		}

		public static byte[] BVarChar(string text)
		{
			byte[] chars = Encoding.Unicode.GetBytes(text);
			return new[] { (byte)text.Length }.Concat(chars).ToArray();
		}

		public static byte[] BVarByte(byte[] bytes)
		{
			return new[] { (byte)bytes.Length }.Concat(bytes).ToArray();
		}

		private static byte[] USVarChar(string text)
		{
			return BitConverter.GetBytes((ushort)text.Length).Concat(Encoding.Unicode.GetBytes(text)).ToArray();
		}

		private void WithLength(byte token, byte[] body)
		{
			w.Write(token);
			w.Write((ushort)body.Length);
			w.Write(body);
		}

		public void Done(byte token, ushort status, long count)
		{
			w.Write(token);
			w.Write(status);
			w.Write((ushort)0);
			w.Write(count);
		}

		/// <summary>
		/// ERROR (0xAA) or INFO (0xAB).
		/// </summary>
		public void Message(byte token, int number, byte severity, string text)
		{
			byte[] body = BitConverter.GetBytes(number).Concat(new byte[] { 1, severity }).Concat(USVarChar(text))
				.Concat(BVarChar("STANDIN")).Concat(BVarChar("")).Concat(BitConverter.GetBytes(1)).ToArray();
			WithLength(token, body);
		}

		public void EnvChange(byte type, byte[] newValue, byte[] oldValue)
		{
			WithLength(0xE3, new[] { type }.Concat(newValue).Concat(oldValue).ToArray());
		}

		/// <summary>
		/// Interface T-SQL, TDS 7.4, and the stand-in's name and version.
		/// </summary>
		public void LoginAck()
		{
			WithLength(0xAD, new byte[] { 1, 0x74, 0x00, 0x00, 0x04 }.Concat(BVarChar("SQL Server stand-in")).Concat(new byte[] { 15, 0, 0x07, 0xD0 }).ToArray());
		}

		public void ReturnStatus(int status)
		{
			w.Write((byte)0x79);
			w.Write(status);
		}

		public void ColumnMetadata(List<Column> columns)
		{
			w.Write((byte)0x81);
			w.Write((ushort)columns.Count);
			foreach (Column column in columns)
			{
				w.Write(0u);
				w.Write((ushort)0x0009);
				switch (column.Type)
				{
					case ColumnType.Int:
						w.Write(new byte[] { 0x26, 4 });
						break;
					case ColumnType.UniqueIdentifier:
						w.Write(new byte[] { 0x24, 16 });
						break;
					default:
						w.Write((byte)0xE7);
						w.Write((ushort)(column.MaxLength == -1 ? 0xFFFF : column.MaxLength * 2));
						w.Write(Collation);
						break;
				}
				w.Write(BVarChar(column.Name));
			}
		}

		public void TableName(string table)
		{
			WithLength(0xA4, new byte[] { 1 }.Concat(USVarChar(table)).ToArray());
		}

		public void ColumnInfo(int count)
		{
			WithLength(0xA5, Enumerable.Range(1, count).SelectMany(i => new byte[] { (byte)i, 1, 0 }).ToArray());
		}

		public void Row(List<Column> columns, object[] values)
		{
			w.Write((byte)0xD1);
			for (int i = 0; i < columns.Count; i++)
			{
				object value = values[i];
				switch (columns[i].Type)
				{
					case ColumnType.Int:
						if (value == null)
						{
							w.Write((byte)0);
						}
						else
						{
							w.Write((byte)4);
							w.Write(Convert.ToInt32(value));
						}
						break;
					case ColumnType.UniqueIdentifier:
						if (value == null)
						{
							w.Write((byte)0);
						}
						else
						{
							w.Write((byte)16);
							w.Write(((Guid)value).ToByteArray());
						}
						break;
					default:
						byte[] text = value == null ? null : Encoding.Unicode.GetBytes(Convert.ToString(value));
						if (columns[i].MaxLength != -1)
						{
							w.Write(text == null ? (ushort)0xFFFF : (ushort)text.Length);
							if (text != null)
							{
								w.Write(text);
							}
						}
						else if (text == null)
						{
							w.Write(ulong.MaxValue);
						}
						else
						{
							w.Write((ulong)text.Length);
							if (text.Length > 0)
							{
								w.Write(text.Length);
								w.Write(text);
							}
							w.Write(0);
						}
						break;
				}
			}
		}
	}
}
