// The SQL Server stand-in's console program (see TdsServer.cs).
using System;
using System.Threading;

namespace SqlServerStandIn
{
	public static class Program
	{
		/// <summary>
		/// SqlServerStandIn.exe server.xml [port]: listens on 127.0.0.1 (port 1433 when none is
		/// given) until it is stopped.
		/// </summary>
		public static int Main(string[] args)
		{
			if (args.Length < 1)
			{
				Console.Error.WriteLine("usage: SqlServerStandIn.exe server.xml [port]");
				return 2;
			}
			TdsServer server = new TdsServer(ServerModel.Load(args[0]), args.Length > 1 ? int.Parse(args[1]) : 1433);
			server.Start();
			Console.WriteLine("SQL Server stand-in listening on 127.0.0.1:" + server.Port);
			Thread.Sleep(Timeout.Infinite);
			return 0;
		}
	}
}
