using System;
using System.Reflection;
using System.Threading;
using Xunit;
using Xunit.Runners;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PelveVia.Tests
{
	/// <summary>
	/// Runs this assembly's tests one after another and prints "N passed, N failed".
	/// </summary>
	public static class Program
	{
		public static int Main()
		{
			// Only the tests of unhandled exceptions connect a main form to Application.ThreadException.
			PelveVia.Ui.AbstractMainForm.ConnectToThreadException = false;
			int passed = 0, failed = 0;
			using (ManualResetEvent done = new ManualResetEvent(false))
			using (AssemblyRunner runner = AssemblyRunner.WithoutAppDomain(Assembly.GetEntryAssembly().Location))
			{
				runner.OnTestStarting = info => Console.WriteLine("START " + info.TestDisplayName);
				runner.OnTestPassed = info => { passed++; Console.WriteLine("PASS " + info.TestDisplayName + " " + info.ExecutionTime + "s"); };
				runner.OnTestFailed = info =>
				{
					failed++;
					Console.WriteLine("FAIL " + info.TestDisplayName + ": " + info.ExceptionMessage + Environment.NewLine + info.ExceptionStackTrace);
				};
				runner.OnExecutionComplete = info => done.Set();
				runner.Start(parallel: false);
				done.WaitOne();
				while (runner.Status != AssemblyRunnerStatus.Idle)
				{
					Thread.Sleep(100);
				}
			}
			Console.WriteLine(passed + " passed, " + failed + " failed");
			return failed == 0 && passed > 0 ? 0 : 1;
		}
	}
}
