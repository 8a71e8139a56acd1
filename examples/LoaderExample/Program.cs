/*
 * Runs one loader script given on the command line and, when a second argument is present, passes
 * it to SetIP before the script runs. Report messages are echoed as they arrive, without a line
 * break; status messages get one. It then prints the report and the status, and exits with 0 on
 * success, 1 on failure and 2 on a wrong argument count.
 */
using System;
using TigerLoaderCore.PublicCore;

namespace LoaderExample
{
    /// <summary>
    /// LoaderExample &lt;script&gt; [ip]: runs a loader script and prints the status and the report.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 1 || args.Length > 2)
            {
                Console.Error.WriteLine("usage: LoaderExample <script> [ip]");
                return 2;
            }
            ILoaderCore loader = new CoreFacade();
            loader.ReportStatusMessageEvent += message => Console.Write(message);
            loader.UpdateStatusMessageEvent += message => Console.WriteLine(message);

            if (args.Length == 2)
            {
                loader.SetIP(args[1]);
            }
            bool ok = loader.ExecuteScript(args[0]);

            Console.WriteLine(loader.GetReport());
            Console.WriteLine("Script " + (ok ? "succeeded" : "failed") + ", status " + loader.GetScriptExecutionStatus() + ".");
            return ok ? 0 : 1;
        }
    }
}
