/*
 * Starts the kernel, keeps the main thread on one line of standard input, then stops the run
 * manager and shuts the logger down on every path; the exit code is 0 only when Start returned
 * true.
 */
using System;
using System.Globalization;
using LumosLIB.Kernel.Log;
using LumosLIB.Tools.I18n;

namespace org.symefen.lumos.Kernel.Main
{
    /// <summary>
    /// The kernel program: starts the run manager with the command line, runs until Enter is
    /// pressed or standard input ends, then stops it.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            log4net.Config.BasicConfigurator.Configure();
            ILumosLog log = LumosLogger.getInstance(typeof(Program));
            // Starts at 1, so a false Start or an exception before the success branch returns 1.
            int exitCode = 1;
            KernelRunManager runManager = new KernelRunManager();
            try
            {
                T.InitializeCatalog(CultureInfo.CurrentUICulture, KernelRunManager.StartupPath);
                runManager.ParseRunParameters(args);
                if (runManager.Start())
                {
                    exitCode = 0;
                    LumosLogger.StartupFinished();
                    // ReadLine returns at Enter or, with null, when input ends; either way control
                    // falls to finally.
                    Console.In.ReadLine();
                }
                else log.Fatal("Kernel start-up failed.");
            }
            catch (Exception e)
            {
                log.Fatal("Kernel start-up failed: {0}", e, e.Message);
                // Resets to 1 because the exception may come after exitCode was already 0, e.g.
                // from StartupFinished or ReadLine.
                exitCode = 1;
            }
            finally
            {
                // Runs even when Start failed or threw.
                runManager.Stop();
                LumosLogger.Shutdown();
            }
            return exitCode;
        }
    }
}
