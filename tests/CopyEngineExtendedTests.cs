/*
 * Copies a small tree from a fresh temp folder with CopyEngineExtended and checks event order,
 * byte totals and file contents; another case checks that a missing source ends in an IOException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using FileCopy;
using FileCopy.Attribute;
using FileCopy.Delegates;
using Xunit;

public class CopyEngineExtendedTests : IDisposable
{
    private readonly string root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

    public void Dispose()
    {
        Directory.Delete(root, true);
    }

    [Fact]
    public void CopiesEveryFileAndReportsProgress()
    {
        string source = Path.Combine(root, "src");
        // The trailing separator matters: the uppercased "src" prefix plus separator is swapped
        // for this value, so the relative part follows it directly.
        string destination = Path.Combine(root, "dst") + Path.DirectorySeparatorChar;
        Directory.CreateDirectory(Path.Combine(source, "boot"));
        // At 1536 KB this file is larger than the 1 MB chunk, so StartCopy reads it in two passes,
        // 1024 KB and then 512 KB.
        byte[] large = new byte[1536 * 1024];
        new Random(1).NextBytes(large);
        File.WriteAllBytes(Path.Combine(source, "boot", "bcd"), large);
        File.WriteAllText(Path.Combine(source, "setup.exe"), "setup");

        // Built as MainWindow.GetFilesToCopy builds them.
        List<CopyFileAttribute> files = new List<CopyFileAttribute>();
        foreach (FileInfo file in new DirectoryInfo(source).GetFiles("*.*", SearchOption.AllDirectories))
        {
            // Uppercasing both sides makes the prefix match regardless of case, but it also
            // uppercases the destination path, which is why the asserts below open BOOT and
            // SETUP.EXE.
            files.Add(new CopyFileAttribute(file.FullName, file.FullName.ToUpper().Replace((source + Path.DirectorySeparatorChar).ToUpper(), destination), true, true));
        }

        CopyEngineExtended engine = new CopyEngineExtended(files);
        List<string> started = new List<string>();
        UpdateProgressEventArgs last = null;
        engine.CopyStarted += new FileCopyDelegate.CopyFileStartedEventHandler(a => started.Add(a.SourceFilePath));
        engine.UpdateProgress += new FileCopyDelegate.UpdateProgressEventHandler(e => last = e);

        engine.StartCopy();

        Assert.Equal(files.ConvertAll(f => f.SourceFilePath), started);
        // 1536 * 1024 + 5 bytes of "setup" = 1572869.
        Assert.Equal(large.Length + 5L, engine.GetOverAllFileSize());
        Assert.Equal(engine.GetOverAllFileSize(), last.OverAllBytesWritten);
        Assert.Equal(large, File.ReadAllBytes(Path.Combine(destination, "BOOT", "BCD")));
        Assert.Equal("setup", File.ReadAllText(Path.Combine(destination, "SETUP.EXE")));
    }

    [Fact]
    public void MissingSourceFileThrows()
    {
        // Created so that Dispose has a folder to delete.
        Directory.CreateDirectory(root);
        CopyEngineExtended engine = new CopyEngineExtended(new List<CopyFileAttribute>
        {
            new CopyFileAttribute(Path.Combine(root, "missing"), Path.Combine(root, "copy"), true, true)
        });

        // StartCopy first sums file sizes, and FileInfo.Length throws FileNotFoundException, a
        // kind of IOException, for the missing source.
        Assert.ThrowsAny<IOException>(() => engine.StartCopy());
    }
}
