/*
 * Checks three ways a run stops before copying anything: a first start with no settings file, no
 * settings name, and settings that fail their checks.
 */
using System.IO;
using Xunit;

public class StartTests
{
    [Fact]
    public void FirstStartCreatesTheSettingsFromTheUnixSampleAndStops()
    {
        using AppFolder app = new AppFolder();
        string output = app.Run("sync.cfg", "-batch");
        // The first start prints exactly two lines and writes sync.cfg as a copy of file
        // -1808573214 from the program folder.
        Assert.Equal("-1808573286\n-1808580037\n", output);
        Assert.Equal(File.ReadAllText(Path.Combine(app.App, "-1808573214")), File.ReadAllText(Path.Combine(app.App, "sync.cfg")));
    }

    [Fact]
    public void NoSettingsNamePrintsTheUsageLineOnly()
    {
        using AppFolder app = new AppFolder();
        int files = Directory.GetFiles(app.App).Length;
        string output = app.Run("-batch");
        Assert.StartsWith("Usage: FileSyncer SETTINGS", output);
        Assert.Single(output.Trim().Split('\n'));
        Assert.Equal(files, Directory.GetFiles(app.App).Length);
    }

    [Fact]
    public void WrongSettingsStopTheRunWithTheirMessage()
    {
        using AppFolder app = new AppFolder();
        app.Write(Path.Combine(app.Source, "a.bin"), "a");
        app.Write(Path.Combine(app.App, "-1808578657"), "1\n");
        string missing = Path.Combine(app.Root, "missing");

        // Each added pair repeats a key from the common lines, and the expected message shows that
        // the later value is the one used. Most cases end with -1808578904, but the unknown value
        // -1808570000 gives exactly two lines ending in -1808578850.
        app.Settings("-1808580256", missing);
        Assert.Contains("-1808578929\n-1808578904\n", app.Run("sync.cfg", "-batch"));
        app.Settings("-1808580235", missing);
        Assert.Contains("-1808579262\n-1808578904\n", app.Run("sync.cfg", "-batch"));
        app.Settings("-1808580471", "-1808570000");
        Assert.Equal("-1808579057\n-1808578850\n", app.Run("sync.cfg", "-batch"));
        app.Settings("-1808580323", "-1808578692");
        Assert.Contains("-1808573677\n-1808578904\n", app.Run("sync.cfg", "-batch"));

        Assert.Empty(app.TargetFiles());
        Assert.False(Directory.Exists(missing));
    }
}
