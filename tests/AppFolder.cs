using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;

// A fresh copy of FileSyncer's build output folder, with source and target folders beside it.
public sealed class AppFolder : IDisposable
{
    public readonly string Root = Path.Combine(Path.GetTempPath(), "filesyncer-" + Guid.NewGuid().ToString("N"));
    public string App => Path.Combine(this.Root, "app");
    public string Source => Path.Combine(this.Root, "source");
    public string Target => Path.Combine(this.Root, "target");
    // The folder that runs start in: the program's own folder unless a test says otherwise.
    public string StartFolder;

    public AppFolder()
    {
        Directory.CreateDirectory(this.App);
        Directory.CreateDirectory(this.Source);
        Directory.CreateDirectory(this.Target);
        this.StartFolder = this.App;
        foreach (string file in Directory.GetFiles(AppContext.BaseDirectory))
        {
            string name = Path.GetFileName(file);
            if (name.StartsWith("FileSyncer.") && !name.StartsWith("FileSyncer.Tests") || name == "FluentFTP.dll" || name.StartsWith("-18"))
            {
                File.Copy(file, Path.Combine(this.App, name));
            }
        }
    }

    // Settings for a local-to-local run of mode -1808578668 with no update check, then the given key and value lines.
    public void Settings(params string[] lines)
    {
        string[] common = { "-1808580235", this.Source, "-1808580256", this.Target, "-1808580323", "-1808578668", "-1808580415", "False" };
        File.WriteAllLines(Path.Combine(this.App, "sync.cfg"), common.Concat(lines));
    }

    public void Write(string path, string text)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllText(path, text);
    }

    // Starts the program as a user does, from the start folder, and gives back what it printed.
    public string Run(params string[] args)
    {
        ProcessStartInfo start = new ProcessStartInfo("dotnet") { WorkingDirectory = this.StartFolder, RedirectStandardOutput = true, RedirectStandardInput = true };
        start.ArgumentList.Add(Path.Combine(this.App, "FileSyncer.dll"));
        foreach (string arg in args)
        {
            start.ArgumentList.Add(arg);
        }
        using Process process = Process.Start(start);
        process.StandardInput.Close();
        System.Threading.Tasks.Task<string> output = process.StandardOutput.ReadToEndAsync();
        if (!process.WaitForExit(60000))
        {
            process.Kill(true);
            throw new TimeoutException("FileSyncer " + string.Join(" ", args));
        }
        return output.Result;
    }

    public string[] TargetFiles()
    {
        return Directory.GetFiles(this.Target, "*", SearchOption.AllDirectories).Select(f => Path.GetRelativePath(this.Target, f)).OrderBy(f => f).ToArray();
    }

    public static string Gunzip(string path)
    {
        using GZipStream zip = new GZipStream(File.OpenRead(path), CompressionMode.Decompress);
        using StreamReader reader = new StreamReader(zip, Encoding.UTF8);
        return reader.ReadToEnd();
    }

    // A TCP port on 127.0.0.1 that is free now, for a test's server.
    public static int FreePort()
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    public static byte[] Gzip(string text)
    {
        MemoryStream packed = new MemoryStream();
        using (GZipStream zip = new GZipStream(packed, CompressionMode.Compress))
        {
            zip.Write(Encoding.UTF8.GetBytes(text));
        }
        return packed.ToArray();
    }

    public void Dispose()
    {
        Directory.Delete(this.Root, true);
    }
}
