/*
 * Runs the program twice in batch mode against a local FTP server, started from a Python script
 * that serves the source folder, and checks the printed output. The first run uses one group of
 * settings keys, the -norecursion switch and a listing that names two files. The second run uses
 * another group of keys and a listing that names one file.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using Xunit;

public class FtpJobTests
{
    // Starts tests/ActiveOnlyFtpServer.py (Debian's python3-pyftpdlib) on 127.0.0.1, serving the source folder.
    private static Process Serve(AppFolder app, int port)
    {
        ProcessStartInfo start = new ProcessStartInfo("/usr/bin/python3") { RedirectStandardError = true };
        start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "ActiveOnlyFtpServer.py"));
        start.ArgumentList.Add(port.ToString());
        start.ArgumentList.Add(app.Source);
        Process server = Process.Start(start);
        // Reads stderr in the background so the redirected pipe cannot fill up and stall the
        // server.
        server.BeginErrorReadLine();
        // Polls the port up to 100 times, 100 ms apart (about ten seconds), and returns once a TCP
        // connect succeeds; the server is killed before the timeout is thrown.
        for (int tries = 0; tries < 100; tries++)
        {
            try
            {
                using TcpClient probe = new TcpClient("127.0.0.1", port);
                return server;
            }
            catch (SocketException)
            {
                Thread.Sleep(100);
            }
        }
        server.Kill();
        throw new TimeoutException("FTP server on port " + port);
    }

    [Fact]
    public void SourceAndTargetAreListedInActiveModeWhenTheFlagIsSet()
    {
        using AppFolder app = new AppFolder();
        app.Write(Path.Combine(app.Source, "a.bin"), "a");
        app.Write(Path.Combine(app.Source, "b.bin"), "b");
        app.Write(Path.Combine(app.App, "-1808578657"), "1\na.bin\nb.bin\n");
        int port = AppFolder.FreePort();
        string work = Path.Combine(app.Root, "work");
        using Process server = Serve(app, port);
        try
        {
            app.Settings("-1808580356", work, "-1808580339", "-1808578639", "-1808580140", "127.0.0.1", "-1808580156", port.ToString(),
                "-1808580108", "sync", "-1808580124", "sync", "-1808580204", "/", "-1808580220", "True");
            string output = app.Run("sync.cfg", "-batch", "-norecursion");
            Assert.Contains("-18085738842", output);
            Assert.Contains("-1808574031", output);

            app.Write(Path.Combine(app.App, "-1808578657"), "1\na.bin\n");
            app.Settings("-1808580356", work, "-1808580289", "-1808578639", "-1808580172", "127.0.0.1", "-1808580190", port.ToString(),
                "-1808580520", "sync", "-1808580490", "sync", "-1808580500", "/", "-1808580582", "True");
            output = app.Run("sync.cfg", "-batch");
            Assert.Contains("-18085743232", output);
        }
        finally
        {
            // Kill is needed even though the Process is disposed, because disposing frees only the
            // handle and leaves the server running, also when an assertion failed.
            server.Kill();
        }
    }
}
