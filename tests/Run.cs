/*
 * Starts the built programs and the local web site for the tests, one test at a time. Run.Program
 * launches an exe under mono in a given working folder, with XDG_DATA_HOME inside that folder so
 * that each test keeps its own saved user settings. When a Site is passed, it sets http_proxy to
 * that site's port, so HTTP requests are answered from the files that the test wrote with
 * Site.Put.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace tests
{
    /// <summary>Runs the built programs under Mono in a working folder of their own.</summary>
    static class Run
    {
        public static string Path(string name)
        {
            // Reads a folder path that the build stored in an AssemblyMetadata attribute under
            // this key; First throws if no attribute has the key.
            return typeof(Run).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().First(a => a.Key == name).Value;
        }

        public static string NewFolder()
        {
            string folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "utd-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>Runs a program of the build; its user settings live in the working folder.</summary>
        public static string Program(string workDir, string exe, string arguments, Site site = null)
        {
            ProcessStartInfo info = new ProcessStartInfo("mono", String.Format("\"{0}\" {1}", System.IO.Path.Combine(Path("Programs"), exe), arguments));
            info.WorkingDirectory = workDir;
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            info.EnvironmentVariables["XDG_DATA_HOME"] = System.IO.Path.Combine(workDir, "settings");
            if (site != null) info.EnvironmentVariables["http_proxy"] = "http://127.0.0.1:" + site.Port;
            using (Process p = Process.Start(info))
            {
                // A program still running after two minutes is killed and then fails the assertion
                // below on its exit code, so a program that never closes fails the test instead of
                // hanging it.
                if (!p.WaitForExit(120000)) p.Kill();
                Assert.True(p.HasExited && p.ExitCode == 0, exe + " did not exit by itself");
                return p.StandardOutput.ReadToEnd();
            }
        }
    }

    /// <summary>The stand-in web site, serving the files that a test writes.</summary>
    sealed class Site : IDisposable
    {
        public readonly string Folder = Run.NewFolder();
        public readonly int Port;
        private readonly Process server;

        public Site()
        {
            // Port 0 makes the system pick a free loopback port, which is read back and released
            // for the site program to bind.
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            Port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            server = Process.Start(new ProcessStartInfo("mono", String.Format("\"{0}\" {1} \"{2}\"", Run.Path("Site"), Port, Folder)) { UseShellExecute = false });
            // Tries 100 times, 100 ms apart, until the site accepts a connection; if it never
            // does, the constructor returns anyway after about ten seconds.
            for (int i = 0; i < 100; i++)
            {
                try
                {
                    using (new TcpClient("127.0.0.1", Port)) return;
                }
                catch (SocketException)
                {
                    Thread.Sleep(100);
                }
            }
        }

        /// <summary>Writes the reply to a request for the URL (with a POST's body as its query).</summary>
        public string Put(string url, string content)
        {
            string file = System.IO.Path.Combine(Folder, Regex.Replace(url.Substring("http://".Length), "[^A-Za-z0-9.-]", "_"));
            File.WriteAllText(file, content);
            return file;
        }

        public void Dispose()
        {
            server.Kill();
        }
    }
}
