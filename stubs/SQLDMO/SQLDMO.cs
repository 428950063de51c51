// Stand-in for SQL-DMO, a Windows COM library that no registry serves. DBSettingsForm reaches it
// only on a runtime whose major version is neither 2 nor 4, never under Mono. With no COM here,
// it knows no servers: the list it returns is empty.
using System.Collections.Generic;

namespace SQLDMO
{
	public class ApplicationClass
	{
		public NameList ListAvailableSQLServers()
		{
			return new NameList(new List<string>());
		}
	}

	/// <summary>
	/// A list of names indexed from 1, as COM collections are.
	/// </summary>
	public class NameList
	{
		private readonly List<string> names;

		internal NameList(List<string> names)
		{
			this.names = names;
		}

		public int Count
		{
			get { return names.Count; }
		}

		public object Item(int index)
		{
			return names[index - 1];
		}
	}
}
