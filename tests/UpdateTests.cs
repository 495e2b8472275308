/*
 * Checks the update of the listing file over HTTP from the address given in the settings. A run
 * started outside the program folder downloads a newer listing, keeps the old one as file
 * -1808576190 and syncs with the new one. An equal version leaves the listing alone. With no
 * server, the run still goes ahead on the listing it has.
 */
using System.IO;
using System.Net;
using System.Threading.Tasks;
using Xunit;

public class UpdateTests
{
    // Serves the version file and the archive of mode -1808578668 on 127.0.0.1 until stopped.
    private static HttpListener Serve(int port, string version, byte[] archive)
    {
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        // Answers requests on a background task until the listener stops listening or GetContext
        // throws an HttpListenerException; any path but the two known ones gets a 404.
        Task.Run(() =>
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (HttpListenerException)
                {
                    return;
                }
                string path = context.Request.Url.AbsolutePath;
                byte[] body = path == "/-1808575854" ? System.Text.Encoding.ASCII.GetBytes(version) : path == "/-1808576169" ? archive : null;
                context.Response.StatusCode = body == null ? 404 : 200;
                if (body != null)
                {
                    context.Response.OutputStream.Write(body);
                }
                context.Response.Close();
            }
        });
        return listener;
    }

    [Fact]
    public void ANewerListingIsDownloadedUnpackedAndUsed()
    {
        using AppFolder app = new AppFolder();
        // Started from outside the program's folder, which holds the listing and the packer.
        app.StartFolder = app.Root;
        string listing = Path.Combine(app.App, "-1808578657");
        string backup = Path.Combine(app.App, "-1808576190");
        app.Write(Path.Combine(app.Source, "old.bin"), "old");
        app.Write(Path.Combine(app.Source, "fresh.bin"), "fresh");
        app.Write(listing, "1\nold.bin\n");
        int port = AppFolder.FreePort();
        string address = "http://127.0.0.1:" + port + "/";
        app.Settings("-1808580415", "True", "-1808580449", address);

        using (Serve(port, "2\n", AppFolder.Gzip("2\nfresh.bin\n")))
        {
            string output = app.Run("sync.cfg", "-batch");
            Assert.Contains("-1808575944-1808575871-1808576225\n", output);
            Assert.Equal("2\nfresh.bin\n", File.ReadAllText(listing));
            Assert.Equal("1\nold.bin\n", File.ReadAllText(backup));
            // The new listing names fresh.bin, so only old.bin is copied.
            Assert.Equal(new[] { "old.bin-1808572558" }, app.TargetFiles());
        }

        using (Serve(port, "2", AppFolder.Gzip("3\nother.bin\n")))
        {
            // A version of 2 with no newline still matches the listing's first line, so nothing is
            // downloaded and the archive's other listing is ignored.
            Assert.Contains("-1808575944-1808576208\n", app.Run("sync.cfg", "-batch"));
            Assert.Equal("2\nfresh.bin\n", File.ReadAllText(listing));
        }

        File.Delete(Path.Combine(app.Target, "old.bin-1808572558"));
        // Here no server answers on the port, yet the run still copies old.bin again after
        // printing its message.
        string refused = app.Run("sync.cfg", "-batch");
        Assert.Contains("-1808575944-1808574928", refused);
        Assert.Equal(new[] { "old.bin-1808572558" }, app.TargetFiles());
    }
}
