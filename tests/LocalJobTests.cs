/*
 * Runs local-to-local jobs in batch mode and checks which files reach the target.
 * SourceWithListing gives each test a source tree and a listing file whose second line names
 * sub/listed.bin. The tests then vary settings and switches and compare the target tree, the
 * packed contents and the printed output.
 */
using System.IO;
using Xunit;

public class LocalJobTests
{
    private static AppFolder SourceWithListing()
    {
        AppFolder app = new AppFolder();
        app.Write(Path.Combine(app.App, "-1808578657"), "1\nsub/listed.bin\n");
        app.Write(Path.Combine(app.Source, "root.bin"), "root bytes");
        app.Write(Path.Combine(app.Source, "sub", "new.bin"), "sub bytes");
        app.Write(Path.Combine(app.Source, "sub", "listed.bin"), "listed");
        return app;
    }

    [Fact]
    public void PacksAndCopiesTheFilesThatAreMissing()
    {
        using AppFolder app = SourceWithListing();
        // These add two files that end up not copied, one name with quotes, and a packed target
        // copy that already exists and must be left in place.
        app.Write(Path.Combine(app.Source, "notes.tmp"), "excluded");
        app.Write(Path.Combine(app.Source, "README"), "no extension");
        app.Write(Path.Combine(app.Source, "sub", "done.bin"), "done");
        app.Write(Path.Combine(app.Source, "say \"hi\".bin"), "quoted");
        app.Write(Path.Combine(app.Target, "sub", "done.bin-1808572558"), "already there");
        app.Settings();

        app.Run("sync.cfg", "-batch");

        // Copies land in the same relative folder with the suffix -1808572558; sub/listed.bin is
        // absent because the listing names it, and sub/done.bin is the copy written beforehand.
        Assert.Equal(new[] { "root.bin-1808572558", "say \"hi\".bin-1808572558", "sub/done.bin-1808572558", "sub/new.bin-1808572558" }, app.TargetFiles());
        // Each copy is gzip data holding the source file's text.
        Assert.Equal("root bytes", AppFolder.Gunzip(Path.Combine(app.Target, "root.bin-1808572558")));
        Assert.Equal("sub bytes", AppFolder.Gunzip(Path.Combine(app.Target, "sub", "new.bin-1808572558")));
        Assert.Equal("quoted", AppFolder.Gunzip(Path.Combine(app.Target, "say \"hi\".bin-1808572558")));
        Assert.True(File.Exists(Path.Combine(app.Source, "sub", "new.bin")));
        Assert.False(File.Exists(Path.Combine(app.Source, "sub", "new.bin-1808572558")));
        Assert.True(File.Exists(Path.Combine(app.App, "-1808579905")));
        // A second run, with nothing left to copy, prints a different message.
        Assert.Contains("-1808572917", app.Run("sync.cfg", "-batch"));
    }

    [Fact]
    public void MatchDirectionReportsOrDeletesTargetFilesWithNoSource()
    {
        using AppFolder app = SourceWithListing();
        string orphan = Path.Combine(app.Target, "sub", "gone.bin-1808572558");
        app.Write(orphan, "orphan");

        app.Settings();
        // Under the common settings the orphan is not mentioned.
        Assert.DoesNotContain("gone.bin", app.Run("sync.cfg", "-batch"));
        // With key -1808580471 set to -1808578971, the orphan is reported as its folder, a
        // separator and its name, and is kept. With -1808578966 it is deleted, while copies that
        // still have a source stay.
        app.Settings("-1808580471", "-1808578971");
        Assert.Contains("-1808572481" + Path.GetDirectoryName(orphan) + "-1808574058gone.bin-1808572558\n", app.Run("sync.cfg", "-batch"));
        Assert.True(File.Exists(orphan));
        app.Settings("-1808580471", "-1808578966");
        app.Run("sync.cfg", "-batch");
        Assert.False(File.Exists(orphan));
        Assert.True(File.Exists(Path.Combine(app.Target, "sub", "new.bin-1808572558")));
    }

    [Fact]
    public void SwitchesReplaceTheSettings()
    {
        using AppFolder app = SourceWithListing();
        string other = Path.Combine(app.Root, "other");
        string work = Path.Combine(app.Root, "work");
        app.Write(Path.Combine(other, "top.bin"), "top");
        app.Write(Path.Combine(other, "deep", "skipped.bin"), "deep");
        app.Write(Path.Combine(work, "scratch"), "scratch");
        app.Write(Path.Combine(app.App, "-1808578714"), "1\ntop.bin\n");
        app.Settings("-1808580283", "True");

        // The switches replace the source, the recursion and the work folder. Only top.bin is
        // copied, deep/skipped.bin is not, and the work folder with its scratch file is gone
        // because -1808580283 is True.
        app.Run("sync.cfg", "-batch", "-source", other, "-norecursion", "-local", work);
        Assert.Equal(new[] { "top.bin-1808572558" }, app.TargetFiles());
        Assert.False(Directory.Exists(work));

        File.Delete(Path.Combine(app.Target, "top.bin-1808572558"));
        // With -mode -1808578692 and recursion back on, top.bin, which file -1808578714 names, is
        // no longer copied, while deep/skipped.bin is.
        app.Run("sync.cfg", "-batch", "-source", other, "-mode", "-1808578692");
        Assert.Equal(new[] { "deep/skipped.bin-1808572558" }, app.TargetFiles());
    }

    [Fact]
    public void TheWorkFolderIsDeletedAtTheEndWhenAsked()
    {
        using AppFolder app = SourceWithListing();
        string work = Path.Combine(app.Root, "work");
        app.Write(Path.Combine(work, "scratch"), "scratch");

        app.Settings("-1808580356", work, "-1808580283", "False");
        app.Run("sync.cfg", "-batch");
        Assert.True(Directory.Exists(work));

        // Removes a copy so the second run again has a file to copy.
        File.Delete(Path.Combine(app.Target, "root.bin-1808572558"));
        app.Settings("-1808580356", work, "-1808580283", "True");
        app.Run("sync.cfg", "-batch");
        Assert.False(Directory.Exists(work));
    }
}
