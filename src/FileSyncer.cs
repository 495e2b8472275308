/*
 * Compares a source location (a local folder or an FTP server) with a listing file and a target
 * location, then runs each source file that is in neither through an external process and copies
 * or uploads the result. RunSync reads a key-and-value configuration file and an extension
 * exclusion list from the application directory. It gathers both sides into parallel name and
 * folder lists through ListLocalFiles or ListFtpFiles, filters the source against the listing into
 * candidate indices, and filters those against the target into difference indices. It can also
 * report or delete extra target files. Public fields carry connection settings that ConnectSource
 * and ConnectTarget reread on every reconnect.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using EnterpriseDT.Net.Ftp;

/// <summary>
/// Callers set the public fields before calling RunSync. Configuration values are read into the
/// same fields during RunSync, and the non-empty override fields are applied after the
/// configuration is parsed, so they take precedence.
/// </summary>
public sealed class FileSyncer
{
    /// <summary>
    /// Set at the start of RunSync from the entry assembly's location. The configuration, exclusion
    /// list, listing files, sample templates and update files are all resolved against it rather
    /// than the current directory, so CreateSampleConfig and CheckForUpdates depend on RunSync
    /// having set it first.
    /// </summary>
    private string appDirectory;
    /// <summary>
    /// ConnectSource reads this on every connection: true selects ACTIVE data connections, false
    /// selects PASV. A configuration key can overwrite whatever the caller set.
    /// </summary>
    public bool sourceUsesActiveMode;
    /// <summary>
    /// When true, source-side listings drop a directory whose name (FTP) or path relative to the
    /// source root (local) equals one fixed string. Target listings ignore this flag.
    /// </summary>
    public bool skipMarkedDirs;
    /// <summary>
    /// When true, neither ListLocalFiles nor ListFtpFiles descends into subdirectories, so only
    /// files directly in the root are collected.
    /// </summary>
    public bool disableRecursion;
    /// <summary>
    /// Set from configuration. When it becomes true, packerOptions is replaced by a second constant
    /// before any process is started.
    /// </summary>
    public bool useOtherPackerOptions;
    /// <summary>
    /// Same role as sourceUsesActiveMode, but read by ConnectTarget for the target server.
    /// </summary>
    public bool targetUsesActiveMode;
    /// <summary>
    /// IsBatch() decides whether the code waits for console input before returning and whether a
    /// failing cursor read in GetCursorColumn throws.
    /// </summary>
    private RunMode runMode;
    /// <summary>
    /// Performs every existence check, directory creation, copy, move and delete on the local file
    /// system. The bool returned by CopyFile becomes the copy's success flag.
    /// </summary>
    private FileHelper fileHelper = new FileHelper();
    /// <summary>
    /// Combined with appDirectory to locate the configuration. If that file does not exist, a
    /// sample is copied under this name and RunSync returns without syncing.
    /// </summary>
    public string configFileName = string.Empty;
    /// <summary>
    /// Replaces the mode read from configuration, but only inside the branch that handles the mode
    /// key. A configuration without that key therefore ignores the override. The override is also
    /// not upper-cased as the configured value is.
    /// </summary>
    public string modeOverride = string.Empty;
    /// <summary>
    /// When not empty, replaces the configured sourceDir after parsing. That value is used for
    /// local listing and for cutting relative folders.
    /// </summary>
    public string sourceDirOverride = string.Empty;
    /// <summary>
    /// When not empty, replaces the FTP target path (targetFtpPath), not the local target folder
    /// targetDir.
    /// </summary>
    public string targetDirOverride = string.Empty;
    /// <summary>
    /// When not empty, replaces the configured staging directory workDir after parsing.
    /// </summary>
    public string localDirOverride = string.Empty;
    public string sourceHost = string.Empty;
    /// <summary>
    /// Parsed with int.Parse inside ConnectSource on every connect. A non-numeric value throws
    /// there, the exception is caught, and the connection attempt returns false.
    /// </summary>
    public string sourcePort = string.Empty;
    public string sourceUser = string.Empty;
    public string sourcePassword = string.Empty;
    /// <summary>
    /// Defaults to true. When on, source listings skip directories with three fixed names or a
    /// fixed ending. Target listings never apply it.
    /// </summary>
    public bool skipSpecialEntries = true;
    /// <summary>
    /// Placed in front of the quoted file arguments when the external process is started on
    /// Windows. The Linux command line does not use it.
    /// </summary>
    public string packerOptions = StringDecoder.awm(-1808579879);
    /// <summary>
    /// In one mode this sets allowRawNames. A target file may then match the unsuffixed source
    /// name, and process outputs of 157286400 bytes (150 × 1048576) or more are discarded in favour
    /// of the raw file.
    /// </summary>
    public bool copyLargeFilesUnpacked = true;
    public string targetHost = string.Empty;
    /// <summary>
    /// Parsed with int.Parse in ConnectTarget on every connect. A bad value makes that attempt fail
    /// rather than throw to RunSync.
    /// </summary>
    public string targetPort = string.Empty;
    public string targetUser = string.Empty;
    public string targetPassword = string.Empty;
    /// <summary>
    /// Appended to one header line only when running in batch mode.
    /// </summary>
    private string statusNote = string.Empty;

    /// <summary>
    /// Passes this instance to a Dispatcher call and unboxes the returned object. A null or
    /// non-bool result therefore throws at the cast instead of returning false.
    /// </summary>
    public bool ValidateSettings()
    {
        return (bool)Dispatcher.kp().sz(Dispatcher.kq(), "*Q@I8kiqBu", new object[] { this });
    }

    // Entrance point of class
    public void RunSync()
    {
        // The platform is fixed once: Unix maps to Linux and everything else to Windows. It later
        // chooses listing normalization, case-insensitive folder matching, separator conversion
        // for staging, the workDir substitution and the external process command line.
        PlatformKind platform;
        if (Environment.OSVersion.Platform == PlatformID.Unix)
        {
            platform = PlatformKind.Linux;
        }
        else
        {
            platform = PlatformKind.Windows;
        }
        // Configuration-relative paths use the entry assembly's folder, so the program behaves the
        // same whatever directory it is started from.
        this.appDirectory = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
        // Shown in the header and passed to CheckForUpdates, which appends it to a request header
        // value.
        string versionTag = StringDecoder.awm(-1808579847);
        string mode = string.Empty;
        // sourceFolders[i] and sourceFiles[i] describe the same file. Both listers add one entry
        // to each list per file, and every later index (candidates, differences) relies on that
        // pairing.
        ArrayList sourceFolders = new ArrayList();
        ArrayList sourceFiles = new ArrayList();
        // Shared by the listing loop, the target loop and the extra-file loop. Each loop resets it
        // at the end of every outer iteration, so a match never leaks into the next file.
        bool matched = false;
        // Wraps each path in the Windows argument string so paths containing spaces reach the
        // external process as single arguments.
        string quote = StringDecoder.awm(-1808579860);
        // listedNames[j] and listedFolders[j] come from the same listing line: the file name and
        // the folder part of that line.
        ArrayList listedNames = new ArrayList();
        ArrayList listedFolders = new ArrayList();
        string sourceDir = string.Empty;
        string targetDir = string.Empty;
        // Holds indices into the source lists, not names, for source files that passed the
        // extension filter and were not found in the listing.
        ArrayList candidates = new ArrayList();
        // Chosen by the mode key. Seven recognised modes each map to their own file in
        // appDirectory. Any other mode uses the mode text plus a fixed suffix, and knownMode is
        // cleared.
        string listingFile = string.Empty;
        LocationKind sourceKind = LocationKind.Local;
        string sourceFtpPath = string.Empty;
        string configPath = Path.Combine(this.appDirectory, this.configFileName);
        LocationKind targetKind = LocationKind.Local;
        // Passed by reference to ListFtpFiles and checked after each FTP listing. If it is true,
        // RunSync returns at once without copying anything.
        bool abortListing = false;
        string targetFtpPath = string.Empty;
        // When true and the FTP target path is missing, the path is built with
        // CreateFtpDirectories before the target is listed.
        bool createTargetPath = false;
        // Staging folder for FTP sides: downloads land in its root, and processed files for an FTP
        // target are placed under it at the relative path before upload.
        string workDir = string.Empty;
        bool uploadToTarget = false;
        bool verbose = false;
        // Set when processing or copying the current difference fails. It blocks the upload of
        // that file and is reset at the end of each iteration.
        bool copyFailed = false;
        // Update checks run by default. They are skipped when configuration disables them or when
        // the mode was not one of the seven recognised ones.
        bool checkUpdates = true;
        bool knownMode = true;
        string updateUrl = StringDecoder.awm(-1808579948);
        // Starts at the constant that means no reverse check. Only the other two accepted values
        // run the extra-file pass, and only one of those also deletes.
        string matchDirection = StringDecoder.awm(-1808579913);
        // When true, the whole workDir is deleted at the end, whatever the target kind and whether
        // or not anything was uploaded.
        bool cleanupWorkDir = false;
        ArrayList targetFiles = new ArrayList();
        ArrayList targetFolders = new ArrayList();
        // Both clients report progress to OnBytesTransferred. Later, TransferNotifyInterval is set
        // to one eightieth of each file's size, so a transfer prints about 80 progress marks.
        FTPClient targetClient = new FTPClient();
        FTPClient sourceClient = new FTPClient();
        targetClient.BytesTransferred += new BytesTransferredHandler(this.OnBytesTransferred);
        sourceClient.BytesTransferred += new BytesTransferredHandler(this.OnBytesTransferred);
        TextSlicer slicer = new TextSlicer();
        // Indices of candidates that also have no matching file in the target. These are the files
        // that get processed and copied.
        ArrayList differences = new ArrayList();
        TextReader reader;
        string line;
        int i;
        int j;
        // A missing configuration file ends the run after a sample is created. No listing, update
        // check or transfer happens on that pass.
        if (!this.fileHelper.FileExists(configPath))
        {
            this.CreateSampleConfig(this.configFileName);
            return;
        }
        // If the exclusion list is missing, it is first created by copying another file from
        // appDirectory, so later runs use and keep the copy.
        string excludedListFile = Path.Combine(this.appDirectory, StringDecoder.awm(-1808579905));
        if (!this.fileHelper.FileExists(excludedListFile))
        {
            this.fileHelper.CopyFile(Path.Combine(this.appDirectory, StringDecoder.awm(-1808579925)), excludedListFile);
        }
        ArrayList excludedExtensions = new ArrayList();
        string excludedLine = string.Empty;
        TextReader excludedReader = new StreamReader(excludedListFile);
        // Each line is one extension, compared case-sensitively and as a whole against
        // Path.GetExtension, which includes the leading dot.
        while ((excludedLine = excludedReader.ReadLine()) != null)
        {
            excludedExtensions.Add(excludedLine);
        }
        excludedReader.Close();
        reader = new StreamReader(configPath);
        line = string.Empty;
        // Read all configuration lines and load config values
        while ((line = reader.ReadLine()) != null)
        {
            // The configuration is a sequence of key lines, matched case-insensitively, each
            // followed by a value line. Lines that match no key are skipped, and later occurrences
            // of a key overwrite earlier ones. Boolean values go through Convert.ToBoolean, so
            // anything but true or false in any case throws FormatException and ends the run.
            string key = line.ToLower();
            if (key == StringDecoder.awm(-1808580283))
            {
                cleanupWorkDir = Convert.ToBoolean(reader.ReadLine());
            }
            else if (key == StringDecoder.awm(-1808580235))
            {
                // Trailing directory separators are cut so that sourceDir.Length is exactly the
                // root prefix used later to cut relative folders. For example, "/srv/in/" becomes
                // "/srv/in", of length 7.
                sourceDir = reader.ReadLine().TrimEnd(Path.DirectorySeparatorChar);
                sourceDir = sourceDir.Trim();
            }
            else if (key == StringDecoder.awm(-1808580256))
            {
                targetDir = reader.ReadLine().TrimEnd(Path.DirectorySeparatorChar);
                targetDir = targetDir.Trim();
            }
            else if (key == StringDecoder.awm(-1808580323))
            {
                // The mode is upper-cased before comparison. Because each recognised mode sets
                // listingFile only when it matches, listingFile stays empty for an unknown mode
                // and falls into the fallback branch.
                mode = reader.ReadLine().ToUpper();
                if (this.modeOverride != string.Empty)
                {
                    mode = this.modeOverride;
                }
                if (mode == StringDecoder.awm(-1808578692))
                {
                    listingFile = Path.Combine(this.appDirectory, StringDecoder.awm(-1808578714));
                }
                if (mode == StringDecoder.awm(-1808578796))
                {
                    listingFile = Path.Combine(this.appDirectory, StringDecoder.awm(-1808578792));
                }
                if (mode == StringDecoder.awm(-1808578808))
                {
                    listingFile = Path.Combine(this.appDirectory, StringDecoder.awm(-1808578765));
                }
                if (mode == StringDecoder.awm(-1808578782))
                {
                    listingFile = Path.Combine(this.appDirectory, StringDecoder.awm(-1808578604));
                }
                if (mode == StringDecoder.awm(-1808578598))
                {
                    listingFile = Path.Combine(this.appDirectory, StringDecoder.awm(-1808578612));
                }
                if (mode == StringDecoder.awm(-1808578574))
                {
                    listingFile = Path.Combine(this.appDirectory, StringDecoder.awm(-1808578587));
                }
                if (mode == StringDecoder.awm(-1808578668))
                {
                    listingFile = Path.Combine(this.appDirectory, StringDecoder.awm(-1808578657));
                }
                if (listingFile == string.Empty)
                {
                    knownMode = false;
                    listingFile = Path.Combine(this.appDirectory, mode + StringDecoder.awm(-1808578674));
                }
            }
            else if (key == StringDecoder.awm(-1808580339))
            {
                // Only one value, compared in lower case, selects FTP. Any other value, including
                // a misspelling, silently means a local source.
                if (reader.ReadLine().ToLower() == StringDecoder.awm(-1808578639))
                {
                    sourceKind = LocationKind.FTP;
                }
                else
                {
                    sourceKind = LocationKind.Local;
                }
            }
            else if (key == StringDecoder.awm(-1808580289))
            {
                if (reader.ReadLine().ToLower() == StringDecoder.awm(-1808578639))
                {
                    targetKind = LocationKind.FTP;
                }
                else
                {
                    targetKind = LocationKind.Local;
                }
            }
            else if (key == StringDecoder.awm(-1808580140))
            {
                this.sourceHost = reader.ReadLine();
            }
            else if (key == StringDecoder.awm(-1808580156))
            {
                this.sourcePort = reader.ReadLine();
            }
            else if (key == StringDecoder.awm(-1808580108))
            {
                this.sourceUser = reader.ReadLine();
            }
            else if (key == StringDecoder.awm(-1808580124))
            {
                this.sourcePassword = reader.ReadLine();
            }
            else if (key == StringDecoder.awm(-1808580204))
            {
                sourceFtpPath = reader.ReadLine();
            }
            else if (key == StringDecoder.awm(-1808580220))
            {
                this.sourceUsesActiveMode = Convert.ToBoolean(reader.ReadLine());
            }
            else if (key == StringDecoder.awm(-1808580172))
            {
                this.targetHost = reader.ReadLine();
            }
            else if (key == StringDecoder.awm(-1808580190))
            {
                this.targetPort = reader.ReadLine();
            }
            else if (key == StringDecoder.awm(-1808580520))
            {
                this.targetUser = reader.ReadLine();
            }
            else if (key == StringDecoder.awm(-1808580490))
            {
                this.targetPassword = reader.ReadLine();
            }
            else if (key == StringDecoder.awm(-1808580500))
            {
                targetFtpPath = reader.ReadLine();
            }
            else if (key == StringDecoder.awm(-1808580582))
            {
                this.targetUsesActiveMode = Convert.ToBoolean(reader.ReadLine());
            }
            else if (key == StringDecoder.awm(-1808580560))
            {
                uploadToTarget = Convert.ToBoolean(reader.ReadLine());
            }
            else if (key == StringDecoder.awm(-1808580563))
            {
                createTargetPath = Convert.ToBoolean(reader.ReadLine());
            }
            else if (key == StringDecoder.awm(-1808580415))
            {
                checkUpdates = Convert.ToBoolean(reader.ReadLine());
            }
            else if (key == StringDecoder.awm(-1808580356))
            {
                workDir = reader.ReadLine();
                // A single trailing separator is removed from workDir so that later concatenations
                // such as workDir + relativeDir, where relativeDir starts with a separator, do not
                // double it.
                string lastChar = slicer.Right(workDir, 1);
                if (lastChar == Path.DirectorySeparatorChar.ToString())
                {
                    workDir = slicer.Left(workDir, workDir.Length - 1);
                }
                // On Linux, two specific configured values are replaced by a folder under
                // appDirectory. On Windows those values are kept as written.
                if ((workDir == StringDecoder.awm(-1808578629) || workDir == StringDecoder.awm(-1808578986)) && platform == PlatformKind.Linux)
                {
                    workDir = this.appDirectory + StringDecoder.awm(-1808579007);
                }
            }
            else if (key == StringDecoder.awm(-1808580375))
            {
                verbose = Convert.ToBoolean(reader.ReadLine());
            }
            else if (key == StringDecoder.awm(-1808580449))
            {
                updateUrl = reader.ReadLine();
            }
            else if (key == StringDecoder.awm(-1808580471))
            {
                // Three lower-cased values are accepted and each is mapped to an internal
                // constant. The first maps to the default, which skips the reverse check. Any
                // other value prints two messages, waits for input in interactive mode and ends
                // the run.
                matchDirection = reader.ReadLine().ToLower();
                if (matchDirection == StringDecoder.awm(-1808578957))
                {
                    matchDirection = StringDecoder.awm(-1808579913);
                }
                else if (matchDirection == StringDecoder.awm(-1808578971))
                {
                    matchDirection = StringDecoder.awm(-1808579041);
                }
                else if (matchDirection == StringDecoder.awm(-1808578966))
                {
                    matchDirection = StringDecoder.awm(-1808579065);
                }
                else
                {
                    Console.WriteLine(StringDecoder.awm(-1808579057));
                    Console.WriteLine(StringDecoder.awm(-1808578850));
                    if (!this.runMode.IsBatch())
                    {
                        Console.ReadLine();
                    }
                    reader.Close();
                    return;
                }
                // One mode forces the default direction. This test reads the mode variable as it
                // stands, so it only takes effect when the mode key appears earlier in the file
                // than this key.
                if (mode == StringDecoder.awm(-1808578574))
                {
                    matchDirection = StringDecoder.awm(-1808579913);
                }
            }
            else if (key == StringDecoder.awm(-1808580447))
            {
                this.skipSpecialEntries = Convert.ToBoolean(reader.ReadLine().ToLower());
            }
            else if (key == StringDecoder.awm(-1808578734))
            {
                this.skipMarkedDirs = Convert.ToBoolean(reader.ReadLine().ToLower());
            }
            else if (key == StringDecoder.awm(-1808578739))
            {
                // The packerOptions replacement happens only when the value is true. A later false
                // value does not restore the default options.
                this.useOtherPackerOptions = Convert.ToBoolean(reader.ReadLine().ToLower());
                if (this.useOtherPackerOptions)
                {
                    this.packerOptions = StringDecoder.awm(-1808578865);
                }
            }
        }
        reader.Close();
        // Interactive runs need a real console. Reading KeyAvailable throws
        // InvalidOperationException when input is redirected, and both that case and a key already
        // waiting end the run after one message.
        if (!this.runMode.IsBatch())
        {
            try
            {
                _ = Console.KeyAvailable;
            }
            catch
            {
                Console.WriteLine(StringDecoder.awm(-1808578834));
                return;
            }
            if (Console.KeyAvailable)
            {
                Console.WriteLine(StringDecoder.awm(-1808578834));
                return;
            }
        }
        // Overrides are applied after parsing, so they beat any configuration value regardless of
        // key order.
        if (this.sourceDirOverride != string.Empty)
        {
            sourceDir = this.sourceDirOverride;
        }
        if (this.targetDirOverride != string.Empty)
        {
            targetFtpPath = this.targetDirOverride;
        }
        if (this.localDirOverride != string.Empty)
        {
            workDir = this.localDirOverride;
        }
        // A local target folder must already exist. An FTP target skips this check and may be
        // created later when createTargetPath is set.
        if (!this.fileHelper.DirectoryExists(targetDir) && targetKind == LocationKind.Local)
        {
            Console.WriteLine(StringDecoder.awm(-1808578929));
            Console.WriteLine(StringDecoder.awm(-1808578904));
            if (!this.runMode.IsBatch())
            {
                Console.Read();
            }
            return;
        }
        // A local source folder must exist as well. An FTP source is checked only by trying to
        // connect.
        if (!this.fileHelper.DirectoryExists(sourceDir) && sourceKind == LocationKind.Local)
        {
            Console.WriteLine(StringDecoder.awm(-1808579262));
            Console.WriteLine(StringDecoder.awm(-1808578904));
            if (!this.runMode.IsBatch())
            {
                Console.Read();
            }
            return;
        }
        // workDir is created only when one side is FTP, because a local-to-local run never stages
        // files there.
        if (!this.fileHelper.DirectoryExists(workDir))
        {
            if (targetKind == LocationKind.FTP || sourceKind == LocationKind.FTP)
            {
                Console.WriteLine(StringDecoder.awm(-1808579231));
                this.fileHelper.CreateDirectory(workDir);
            }
        }
        Console.WriteLine(StringDecoder.awm(-1808579277) + versionTag + StringDecoder.awm(-1808579116));
        Console.WriteLine(StringDecoder.awm(-1808579086));
        Console.WriteLine(StringDecoder.awm(-1808579095) + this.configFileName);
        Console.WriteLine(StringDecoder.awm(-1808579170) + sourceKind);
        Console.WriteLine(StringDecoder.awm(-1808579139) + targetKind);
        if (sourceKind == LocationKind.Local)
        {
            Console.WriteLine(StringDecoder.awm(-1808579502) + sourceDir);
        }
        if (targetKind == LocationKind.Local)
        {
            Console.WriteLine(StringDecoder.awm(-1808579509) + targetDir);
        }
        if (targetKind == LocationKind.FTP || sourceKind == LocationKind.FTP)
        {
            Console.WriteLine(StringDecoder.awm(-1808579486) + workDir);
        }
        Console.WriteLine(StringDecoder.awm(-1808579559) + mode);
        if (platform == PlatformKind.Linux)
        {
            Console.WriteLine(StringDecoder.awm(-1808579573));
        }
        else
        {
            Console.WriteLine(StringDecoder.awm(-1808579538) + platform.ToString());
        }
        if (this.disableRecursion)
        {
            Console.WriteLine(StringDecoder.awm(-1808579368));
        }
        if (this.runMode.IsBatch())
        {
            Console.WriteLine(StringDecoder.awm(-1808579356) + this.statusNote);
            Console.WriteLine(StringDecoder.awm(-1808579437));
        }
        else
        {
            Console.WriteLine(StringDecoder.awm(-1808579420));
        }
        Console.WriteLine(StringDecoder.awm(-1808573584));
        // The update check runs before the listing file's existence is tested, because an update
        // may move the listing file aside and replace it through the updater process.
        if (checkUpdates)
        {
            if (knownMode)
            {
                this.CheckForUpdates(mode, platform.ToString(), updateUrl, versionTag);
            }
        }
        // Without its listing file, the mode cannot decide which source files to ignore, so the
        // run stops here.
        if (!this.fileHelper.FileExists(listingFile))
        {
            Console.WriteLine(StringDecoder.awm(-1808573677));
            Console.WriteLine(StringDecoder.awm(-1808578904));
            if (!this.runMode.IsBatch())
            {
                Console.ReadLine();
            }
            return;
        }
        reader = new StreamReader(listingFile);
        // Extract all lines of the listing file
        while ((line = reader.ReadLine()) != null)
        {
            // On Linux, each listing line goes through NormalizeSlashes before Path splits it into
            // a file name and a folder. On Windows the raw line is split.
            if (platform == PlatformKind.Linux)
            {
                line = this.NormalizeSlashes(line);
            }
            listedNames.Add(Path.GetFileName(line));
            listedFolders.Add(Path.GetDirectoryName(line));
        }
        reader.Close();
        Console.WriteLine(StringDecoder.awm(-1808573664) + listedNames.Count);
        Console.WriteLine(StringDecoder.awm(-1808573499));
        // 1 marks the current source file as filtered out. It is cleared at the end of every
        // iteration.
        int skip = 0;
        // Length of the source root prefix, used with slicer.Right to get relative folders without
        // the leading separator. For "/srv/in/a/b" under "/srv/in", the code asks for 11 - 7 - 1 =
        // 3 characters, the length of "a/b".
        int sourceRootLength = 0;
        // Same root length, used with Substring, which keeps the leading separator. For example,
        // "/srv/in/a/b".Substring(7) is "/a/b", the form compared with target folders.
        int sourceBaseLength = 0;
        int retries = 0;
        switch (sourceKind)
        {
            case LocationKind.Local:
                {
                    Console.WriteLine(StringDecoder.awm(-1808573470));
                    // isSource is true and rootDir is sourceDir, so the skip rules apply to paths
                    // relative to the source root.
                    this.ListLocalFiles(ref sourceDir, ref sourceFiles, ref sourceFolders, ref verbose, true, ref sourceDir);
                    sourceBaseLength = sourceDir.Length;
                    // Only the local branch stops on an empty source. An FTP source with no files
                    // continues and ends at the empty candidate check.
                    if (sourceFiles.Count == 0)
                    {
                        Console.WriteLine(StringDecoder.awm(-1808573560));
                        if (!this.runMode.IsBatch())
                        {
                            Console.ReadLine();
                        }
                        return;
                    }
                    Console.WriteLine(StringDecoder.awm(-1808573884) + sourceFiles.Count + StringDecoder.awm(-1808573852));
                    sourceRootLength = sourceDir.Length;
                    break;
                }
            case LocationKind.FTP:
                {
                    // There are at most four attempts: the first plus three retries. The counter
                    // is reset to zero after success so the target connection gets its own three
                    // retries.
                    bool sourceConnected = this.ConnectSource(ref sourceClient);
                    while (!sourceConnected && retries < 3)
                    {
                        retries++;
                        Console.WriteLine(StringDecoder.awm(-1808573844));
                        sourceConnected = this.ConnectSource(ref sourceClient);
                    }
                    if (!sourceConnected)
                    {
                        Console.WriteLine(StringDecoder.awm(-1808573889));
                        Console.WriteLine(StringDecoder.awm(-1808573744));
                        if (!this.runMode.IsBatch())
                        {
                            Console.Read();
                        }
                        return;
                    }
                    retries = 0;
                    Console.WriteLine(StringDecoder.awm(-1808573750));
                    Console.WriteLine(StringDecoder.awm(-1808573720));
                    // The side string identifies the source. ListFtpFiles uses it to pick the
                    // reconnect method and to apply the skip rules, which it applies only to the
                    // source.
                    this.ListFtpFiles(sourceFtpPath, ref sourceFiles, ref sourceFolders, ref sourceClient, ref verbose, ref abortListing, StringDecoder.awm(-1808573786));
                    if (abortListing)
                    {
                        return;
                    }
                    Console.WriteLine(StringDecoder.awm(-1808573884) + sourceFiles.Count + StringDecoder.awm(-1808573852));
                    // Quit ends the session and QuitImmediately drops anything left. Every later
                    // FTP step reconnects through ConnectSource, which also starts with
                    // QuitImmediately.
                    sourceClient.Quit();
                    sourceClient.QuitImmediately();
                    sourceRootLength = sourceFtpPath.Length;
                    sourceBaseLength = sourceRootLength;
                    break;
                }
            default:
                {
                    Console.WriteLine(StringDecoder.awm(-1808573777));
                    Console.WriteLine(StringDecoder.awm(-1808578904));
                    if (!this.runMode.IsBatch())
                    {
                        Console.ReadLine();
                    }
                    return;
                }
        }
        Console.WriteLine(StringDecoder.awm(-1808574106));
        // Filtering order: an excluded extension, an empty extension, or an extension containing a
        // fixed substring sets skip. One particular extension then overrides all of that. It is
        // kept only when its normalized relative folder is one of four names and is skipped
        // otherwise, even if the exclusion list names it.
        for (i = 0; i < sourceFiles.Count; i++)
        {
            string extension = Path.GetExtension(sourceFiles[i].ToString());
            if (excludedExtensions.IndexOf(extension) > -1)
            {
                skip = 1;
            }
            if (extension == string.Empty)
            {
                skip = 1;
            }
            if (extension.IndexOf(StringDecoder.awm(-1808574193)) != -1)
            {
                skip = 1;
            }
            if (extension == StringDecoder.awm(-1808574153))
            {
                string folderName = this.NormalizeSlashes(slicer.Right(sourceFolders[i].ToString(), sourceFolders[i].ToString().Length - sourceRootLength - 1));
                if (folderName == StringDecoder.awm(-1808574150) || folderName == StringDecoder.awm(-1808573997) || folderName == StringDecoder.awm(-1808574015) || folderName == StringDecoder.awm(-1808573964))
                {
                    skip = 0;
                }
                else
                {
                    skip = 1;
                }
            }
            if (skip == 0)
            {
                // Is the file part of the listing?
                for (j = 0; j < listedNames.Count; j++)
                {
                    if (sourceFiles[i].ToString() == listedNames[j].ToString())
                    {
                        string listedFolder;
                        // On Windows, listing lines were not normalized when read. For an FTP
                        // source, the listed folder is therefore normalized here to match the form
                        // used in server paths.
                        if (platform == PlatformKind.Windows && sourceKind == LocationKind.FTP)
                        {
                            listedFolder = this.NormalizeSlashes(listedFolders[j].ToString());
                        }
                        else
                        {
                            listedFolder = listedFolders[j].ToString();
                        }
                        if (slicer.Right(sourceFolders[i].ToString(), sourceFolders[i].ToString().Length - sourceRootLength - 1) == listedFolder)
                        {
                            matched = true;
                            break;
                        }
                    }
                }
                if (!matched)
                {
                    if (verbose)
                    {
                        Console.WriteLine(StringDecoder.awm(-1808573984) + sourceFolders[i] + StringDecoder.awm(-1808574058) + sourceFiles[i].ToString());
                    }
                    // The index, not the name, is stored so that sourceFolders and sourceFiles can
                    // both be reached from it later.
                    candidates.Add(i);
                }
            }
            matched = false;
            skip = 0;
        }
        Console.WriteLine(StringDecoder.awm(-1808574050) + candidates.Count);
        // With no candidates, the target is never contacted. Interactive runs still call
        // InvokeCompletion before returning.
        if (candidates.Count == 0)
        {
            Console.WriteLine(StringDecoder.awm(-1808574031));
            if (!this.runMode.IsBatch())
            {
                this.InvokeCompletion();
            }
            return;
        }
        Console.WriteLine(StringDecoder.awm(-1808574033));
        int targetRootLength = 0;
        switch (targetKind)
        {
            case LocationKind.Local:
                {
                    // isSource is false, so no skip rules apply to the target. The rootDir
                    // argument is only read when isSource is true.
                    this.ListLocalFiles(ref targetDir, ref targetFiles, ref targetFolders, ref verbose, false, ref sourceDir);
                    targetRootLength = targetDir.Length;
                    break;
                }
            case LocationKind.FTP:
                {
                    bool targetConnected = this.ConnectTarget(ref targetClient);
                    while (!targetConnected && retries < 3)
                    {
                        retries++;
                        Console.WriteLine(StringDecoder.awm(-1808574348));
                        targetConnected = this.ConnectTarget(ref targetClient);
                    }
                    if (!targetConnected)
                    {
                        Console.WriteLine(StringDecoder.awm(-1808573889));
                        Console.WriteLine(StringDecoder.awm(-1808573744));
                        if (!this.runMode.IsBatch())
                        {
                            Console.Read();
                        }
                        return;
                    }
                    retries = 0;
                    Console.WriteLine(StringDecoder.awm(-1808573750));
                    Console.WriteLine(StringDecoder.awm(-1808573720));
                    // The path is created only when requested, when it does not already exist, and
                    // when it is neither empty nor the bare separator string. CreateFtpDirectories
                    // then builds it from the server root.
                    if (createTargetPath && !this.FtpDirectoryExists(ref targetClient, targetFtpPath) && targetFtpPath != string.Empty && targetFtpPath != StringDecoder.awm(-1808574459))
                    {
                        Console.WriteLine(StringDecoder.awm(-1808574451));
                        this.CreateFtpDirectories(targetFtpPath, StringDecoder.awm(-1808574459), ref targetClient);
                    }
                    this.ListFtpFiles(targetFtpPath, ref targetFiles, ref targetFolders, ref targetClient, ref verbose, ref abortListing, StringDecoder.awm(-1808574430));
                    if (abortListing)
                    {
                        return;
                    }
                    targetClient.Quit();
                    targetClient.QuitImmediately();
                    targetRootLength = targetFtpPath.Length;
                    break;
                }
            default:
                {
                    Console.WriteLine(StringDecoder.awm(-1808574250));
                    Console.WriteLine(StringDecoder.awm(-1808574230));
                    if (!this.runMode.IsBatch())
                    {
                        Console.ReadLine();
                    }
                    return;
                }
        }
        // The count covers every file found under the target root, including files that do not
        // correspond to any source file.
        Console.WriteLine(StringDecoder.awm(-1808574323) + targetFiles.Count);
        // Raw-name matching exists only in one mode and only when copyLargeFilesUnpacked is on.
        // That matches the copy step, which sends large outputs unprocessed in the same case.
        bool allowRawNames = false;
        if (mode == StringDecoder.awm(-1808578668) && this.copyLargeFilesUnpacked)
        {
            allowRawNames = true;
        }
        // A candidate is present in the target when a target file has its name plus the output
        // suffix (or the raw name, if allowed) and the same relative folder. Both folders are cut
        // at their root lengths and normalized before comparison.
        for (i = 0; i < candidates.Count; i++)
        {
            bool stripMarkers = false;
            // In one mode, folders containing certain marker strings have those segments rewritten
            // out of the relative path. Source files stored under marker folders can then match
            // target files stored without them. The & operator evaluates both sides, but the
            // result equals &&.
            if (sourceFolders[(int)candidates[i]].ToString().ToLower().Contains(StringDecoder.awm(-1808574289)) & mode == StringDecoder.awm(-1808578574))
            {
                stripMarkers = true;
            }
            if (sourceFolders[(int)candidates[i]].ToString().ToLower().Contains(StringDecoder.awm(-1808572580)) & sourceFolders[(int)candidates[i]].ToString().ToLower().Contains(StringDecoder.awm(-1808572596)) & mode == StringDecoder.awm(-1808578574))
            {
                stripMarkers = true;
            }
            for (j = 0; j < targetFiles.Count; j++)
            {
                if (sourceFiles[(int)candidates[i]].ToString() + StringDecoder.awm(-1808572558) == targetFiles[j].ToString() || allowRawNames && sourceFiles[(int)candidates[i]].ToString() == targetFiles[j].ToString())
                {
                    string targetRelative = this.NormalizeSlashes(targetFolders[j].ToString().Substring(targetRootLength));
                    string sourceRelative = this.NormalizeSlashes(sourceFolders[(int)candidates[i]].ToString().Substring(sourceBaseLength));
                    // The marker segment is removed and everything before the first '/' is
                    // dropped. The separator string is then put back in front, so the path again
                    // starts the way Substring-cut target folders do.
                    if (stripMarkers & sourceRelative.Contains(StringDecoder.awm(-1808574289)))
                    {
                        sourceRelative = sourceRelative.Replace(StringDecoder.awm(-1808572571), string.Empty);
                        if (sourceRelative.IndexOf('/') > -1)
                        {
                            sourceRelative = sourceRelative.Substring(sourceRelative.IndexOf('/'));
                        }
                        if (!sourceRelative.StartsWith(StringDecoder.awm(-1808574459)))
                        {
                            sourceRelative = StringDecoder.awm(-1808574459) + sourceRelative;
                        }
                    }
                    if (stripMarkers & sourceRelative.Contains(StringDecoder.awm(-1808572596)))
                    {
                        sourceRelative = sourceRelative.Replace(StringDecoder.awm(-1808572652), string.Empty);
                        sourceRelative = sourceRelative.Substring(sourceRelative.IndexOf('/'));
                        sourceRelative = sourceRelative.Replace(StringDecoder.awm(-1808572666), string.Empty);
                    }
                    // Windows folder names compare case-insensitively. Other platforms require an
                    // exact match.
                    if (platform == PlatformKind.Windows)
                    {
                        if (targetRelative.ToLower() == sourceRelative.ToLower())
                        {
                            matched = true;
                            break;
                        }
                    }
                    else if (targetRelative == sourceRelative)
                    {
                        matched = true;
                        break;
                    }
                }
            }
            if (!matched)
            {
                if (verbose)
                {
                    Console.WriteLine(StringDecoder.awm(-1808572619) + sourceFolders[(int)candidates[i]] + StringDecoder.awm(-1808574058) + sourceFiles[(int)candidates[i]]);
                }
                // The candidate's index, which is already an index into the source lists, is
                // copied, so differences indexes sourceFiles directly.
                differences.Add(candidates[i]);
            }
            matched = false;
        }
        Console.WriteLine(StringDecoder.awm(-1808572635) + differences.Count);
        // The reverse pass runs only when a non-default direction was configured. Each target file
        // is first looked up in the listing and then among all source files, using the
        // name-plus-suffix rule and normalized relative folders.
        if (matchDirection != StringDecoder.awm(-1808579913))
        {
            Console.WriteLine(StringDecoder.awm(-1808572466));
            int extraCount = 0;
            bool foundInListing = false;
            for (i = 0; i < targetFiles.Count; i++)
            {
                for (j = 0; j < listedFolders.Count; j++)
                {
                    if (targetFiles[i].ToString() == listedNames[j].ToString() + StringDecoder.awm(-1808572558))
                    {
                        string targetPart = this.NormalizeSlashes(targetFolders[i].ToString().Substring(targetRootLength));
                        string listedPart = StringDecoder.awm(-1808574459) + this.NormalizeSlashes(listedFolders[j].ToString());
                        if (targetPart == listedPart)
                        {
                            foundInListing = true;
                            break;
                        }
                    }
                }
                // A target file found in the listing skips the source search. matched therefore
                // stays false, so every listed target file is counted as extra, printed with its
                // own prefix, and deleted in the deleting direction.
                if (!foundInListing)
                {
                    for (j = 0; j < sourceFiles.Count; j++)
                    {
                        if (targetFiles[i].ToString() == sourceFiles[j].ToString() + StringDecoder.awm(-1808572558))
                        {
                            string targetPart = this.NormalizeSlashes(targetFolders[i].ToString().Substring(targetRootLength));
                            string sourcePart = this.NormalizeSlashes(sourceFolders[j].ToString().Substring(sourceBaseLength));
                            if (targetPart == sourcePart)
                            {
                                matched = true;
                                break;
                            }
                        }
                    }
                }
                if (!matched)
                {
                    extraCount++;
                    if (foundInListing)
                    {
                        Console.Write(StringDecoder.awm(-1808572513));
                    }
                    else
                    {
                        Console.Write(StringDecoder.awm(-1808572481));
                    }
                    Console.WriteLine(targetFolders[i] + StringDecoder.awm(-1808574058) + targetFiles[i].ToString());
                    // Only one direction deletes. A local target uses File.Delete directly. An FTP
                    // target reconnects for each file and closes after the delete, and any FTP
                    // error ends the whole run.
                    if (matchDirection == StringDecoder.awm(-1808579065))
                    {
                        switch (targetKind)
                        {
                            case LocationKind.Local:
                                {
                                    File.Delete(Path.Combine(targetFolders[i].ToString(), targetFiles[i].ToString()));
                                    break;
                                }
                            case LocationKind.FTP:
                                {
                                    try
                                    {
                                        this.ConnectTarget(ref targetClient);
                                        targetClient.Delete(targetFolders[i] + StringDecoder.awm(-1808574459) + targetFiles[i]);
                                        targetClient.Quit();
                                        targetClient.QuitImmediately();
                                    }
                                    catch (Exception ex)
                                    {
                                        Console.WriteLine(ex.Message);
                                        Console.WriteLine(StringDecoder.awm(-1808578904));
                                        if (!this.runMode.IsBatch())
                                        {
                                            Console.ReadLine();
                                        }
                                        return;
                                    }
                                    break;
                                }
                        }
                    }
                }
                matched = false;
                foundInListing = false;
            }
            if (extraCount == 0)
            {
                Console.WriteLine(StringDecoder.awm(-1808572845));
            }
        }
        // List all files that have to be copied
        Console.WriteLine(StringDecoder.awm(-1808572820));
        // An empty difference list ends the run here, after the reverse pass has already reported
        // or deleted extras.
        if (differences.Count == 0)
        {
            Console.WriteLine(StringDecoder.awm(-1808572917));
            if (!this.runMode.IsBatch())
            {
                this.InvokeCompletion();
            }
            return;
        }
        string copiedFile = string.Empty;
        // Copy process to destination starts
        for (i = 0; i < differences.Count; i++)
        {
            // This call is not wrapped in try/catch. In interactive mode, a cursor read failure
            // throws out of RunSync here.
            if (this.GetCursorColumn() != 0)
            {
                Console.Write(StringDecoder.awm(-1808573852));
            }
            Console.Write(StringDecoder.awm(-1808572719) + (i + 1) + StringDecoder.awm(-1808574459) + differences.Count + StringDecoder.awm(-1808572724));
            // Difference entries are boxed ints. int.Parse on their text and the (int) cast used
            // elsewhere both recover the same source index.
            string relativeDir = sourceFolders[int.Parse(differences[i].ToString())].ToString();
            if (sourceKind == LocationKind.FTP)
            {
                // The root prefix is cut off with slicer.Mid, keeping the leading separator. For
                // "/srv/in/a/b" under "/srv/in", start is 7 and count is 11 - 7 = 4.
                relativeDir = slicer.Mid(relativeDir, sourceFtpPath.Length, relativeDir.Length - sourceFtpPath.Length);
            }
            else
            {
                relativeDir = slicer.Mid(relativeDir, sourceDir.Length, relativeDir.Length - sourceDir.Length);
            }
            // For an FTP target, a processed file already staged at workDir plus the relative
            // folder is reused as is. It is uploaded without being downloaded or processed again.
            if (targetKind == LocationKind.FTP && this.fileHelper.FileExists(Path.Combine(workDir + relativeDir, sourceFiles[int.Parse(differences[i].ToString())] + StringDecoder.awm(-1808572558))))
            {
                Console.WriteLine(StringDecoder.awm(-1808572683) + sourceFiles[int.Parse(differences[i].ToString())]);
                copiedFile = Path.Combine(workDir + relativeDir, sourceFiles[int.Parse(differences[i].ToString())] + StringDecoder.awm(-1808572558));
            }
            else
            {
                // The download is skipped when staged output already exists. The raw file goes to
                // the root of workDir, not to the relative folder.
                if (sourceKind == LocationKind.FTP && !this.fileHelper.FileExists(Path.Combine(workDir + relativeDir, sourceFiles[int.Parse(differences[i].ToString())] + StringDecoder.awm(-1808572558))))
                {
                    Console.WriteLine(StringDecoder.awm(-1808572785) + sourceFiles[int.Parse(differences[i].ToString())]);
                    this.ConnectSource(ref sourceClient);
                    // Get is retried until it succeeds, with no attempt limit. After each failure,
                    // the client reconnects if it is disconnected and calls Resume, so the next
                    // Get can continue the partial file.
                    while (true)
                    {
                        try
                        {
                            // For example, a 8000000-byte file gets an interval of 100000 bytes,
                            // so about 80 progress marks are printed.
                            sourceClient.TransferNotifyInterval = sourceClient.Size(sourceFolders[int.Parse(differences[i].ToString())] + StringDecoder.awm(-1808574459) + sourceFiles[int.Parse(differences[i].ToString())]) / 80L;
                            sourceClient.Get(Path.Combine(workDir, sourceFiles[int.Parse(differences[i].ToString())].ToString()), sourceFolders[int.Parse(differences[i].ToString())] + StringDecoder.awm(-1808574459) + sourceFiles[int.Parse(differences[i].ToString())]);
                        }
                        catch (Exception ex)
                        {
                            try
                            {
                                if (this.GetCursorColumn() != 0)
                                {
                                    Console.Write(StringDecoder.awm(-1808573852));
                                }
                            }
                            catch
                            {
                            }
                            Console.WriteLine(ex.Message);
                            Console.WriteLine(StringDecoder.awm(-1808572741));
                            if (!sourceClient.IsConnected)
                            {
                                this.ConnectSource(ref sourceClient);
                            }
                            sourceClient.Resume();
                            continue;
                        }
                        break;
                    }
                    try
                    {
                        if (this.GetCursorColumn() != 0)
                        {
                            Console.Write(StringDecoder.awm(-1808573852));
                        }
                    }
                    catch
                    {
                        // Column not available in batch mode
                    }
                    sourceClient.Quit();
                    sourceClient.QuitImmediately();
                }
                string workFile;
                // For an FTP source, workFile is the downloaded copy in workDir. For a local
                // source, it is the original file, so the process output appears next to it in the
                // source folder.
                if (sourceKind == LocationKind.FTP)
                {
                    workFile = Path.Combine(workDir, sourceFiles[int.Parse(differences[i].ToString())].ToString());
                }
                else
                {
                    workFile = Path.Combine(sourceFolders[int.Parse(differences[i].ToString())].ToString(), sourceFiles[int.Parse(differences[i].ToString())].ToString());
                }
                copiedFile = workFile + StringDecoder.awm(-1808572558);
                Console.Write(StringDecoder.awm(-1808573120) + sourceFiles[int.Parse(differences[i].ToString())] + StringDecoder.awm(-1808573069));
                // Any old output is deleted before the process runs, so the existence check after
                // WaitForExit reflects only this run.
                if (this.fileHelper.FileExists(workFile + StringDecoder.awm(-1808572558)))
                {
                    this.fileHelper.DeleteFile(workFile + StringDecoder.awm(-1808572558));
                }
                Process process = new Process();
                if (platform == PlatformKind.Windows)
                {
                    process.StartInfo.FileName = StringDecoder.awm(-1808573082);
                    process.StartInfo.WorkingDirectory = this.appDirectory;
                    // On Windows, the command gets packerOptions followed by the quoted output
                    // path (workFile plus suffix) and the quoted input path, and runs with
                    // appDirectory as its working directory.
                    process.StartInfo.Arguments = this.packerOptions + quote + workFile + StringDecoder.awm(-1808572558) + quote + StringDecoder.awm(-1808574058) + quote + workFile + quote;
                }
                else
                {
                    process.StartInfo.FileName = Path.Combine(this.appDirectory, StringDecoder.awm(-1808573073));
                    // On Linux, the program in appDirectory receives a single argument that embeds
                    // workFile, so no further splitting of the path happens.
                    process.StartInfo.ArgumentList.Add(StringDecoder.awm(-1808573165) + workFile + StringDecoder.awm(-1808579860));
                }
                process.StartInfo.UseShellExecute = true;
                process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                process.Start();
                try
                {
                    // Lowering priority can throw when access is denied or when the process has
                    // already exited. Either way, the file is still handled.
                    process.PriorityClass = ProcessPriorityClass.Idle;
                }
                catch
                {
                    // Access denied
                }
                // Processing is sequential: the loop blocks until the process exits. Its exit code
                // is never read, and only the output file's presence counts as success.
                process.WaitForExit();
                process.Dispose();
                if (this.fileHelper.FileExists(workFile + StringDecoder.awm(-1808572558)))
                {
                    if (mode == StringDecoder.awm(-1808578668))
                    {
                        if (allowRawNames)
                        {
                            FileInfo resultInfo = new FileInfo(workFile + StringDecoder.awm(-1808572558));
                            // A result of 157286400 bytes (150 MiB) or more is deleted and the raw
                            // workFile is copied instead. For example, a 200000000-byte output is
                            // dropped and the unsuffixed source travels to the target.
                            if (resultInfo.Length >= 157286400L)
                            {
                                Console.WriteLine(workFile + StringDecoder.awm(-1808573169));
                                this.fileHelper.DeleteFile(workFile + StringDecoder.awm(-1808572558));
                                copiedFile = workFile;
                            }
                        }
                    }
                    Console.Write(StringDecoder.awm(-1808572977));
                    bool copied = false;
                    // The same marker rewrite as in the target comparison is applied to the
                    // destination folder. FTP sources use the separator forms found in server
                    // paths, while local sources match the marker surrounded by
                    // Path.DirectorySeparatorChar.
                    if (relativeDir.Contains(StringDecoder.awm(-1808574289)) & mode == StringDecoder.awm(-1808578574))
                    {
                        if (sourceKind == LocationKind.FTP)
                        {
                            relativeDir = relativeDir.Replace(StringDecoder.awm(-1808572571), string.Empty);
                            if (relativeDir.IndexOf('/') > -1)
                            {
                                relativeDir = relativeDir.Substring(relativeDir.IndexOf('/'));
                            }
                            relativeDir = relativeDir.Replace(StringDecoder.awm(-1808572935), StringDecoder.awm(-1808574459));
                        }
                        else
                        {
                            relativeDir = relativeDir.Replace(Path.DirectorySeparatorChar + StringDecoder.awm(-1808574289) + Path.DirectorySeparatorChar, string.Empty);
                            if (relativeDir.IndexOf(Path.DirectorySeparatorChar) > -1)
                            {
                                relativeDir = relativeDir.Substring(relativeDir.IndexOf(Path.DirectorySeparatorChar));
                            }
                        }
                    }
                    if (relativeDir.Contains(StringDecoder.awm(-1808572580)) & relativeDir.Contains(StringDecoder.awm(-1808572596)) & mode == StringDecoder.awm(-1808578574))
                    {
                        if (sourceKind == LocationKind.FTP)
                        {
                            relativeDir = relativeDir.Replace(StringDecoder.awm(-1808572652), string.Empty);
                            relativeDir = relativeDir.Substring(relativeDir.IndexOf('/'));
                            relativeDir = relativeDir.Replace(StringDecoder.awm(-1808572666), string.Empty);
                            relativeDir = relativeDir.Replace(StringDecoder.awm(-1808572935), StringDecoder.awm(-1808574459));
                        }
                        else
                        {
                            relativeDir = relativeDir.Replace(Path.DirectorySeparatorChar + StringDecoder.awm(-1808572580) + Path.DirectorySeparatorChar, string.Empty);
                            relativeDir = relativeDir.Substring(relativeDir.IndexOf(Path.DirectorySeparatorChar));
                            relativeDir = relativeDir.Replace(Path.DirectorySeparatorChar + StringDecoder.awm(-1808572596), string.Empty);
                        }
                    }
                    // A leading separator is ensured because targetDir and workDir had their
                    // trailing separator trimmed. For example, "/mnt/out" + "/a/b" gives
                    // "/mnt/out/a/b".
                    if (!relativeDir.StartsWith(Path.DirectorySeparatorChar.ToString()))
                    {
                        relativeDir = Path.DirectorySeparatorChar + relativeDir;
                    }
                    // For a local target, the folder is created if needed and the file is copied
                    // under its own name. A suffixed output is then removed from where it was
                    // produced, and a downloaded raw file is removed too.
                    if (targetKind == LocationKind.Local)
                    {
                        if (!this.fileHelper.DirectoryExists(targetDir + relativeDir))
                        {
                            this.fileHelper.CreateDirectory(targetDir + relativeDir);
                        }
                        copied = this.fileHelper.CopyFile(copiedFile, Path.Combine(targetDir + relativeDir, Path.GetFileName(copiedFile)));
                        if (copiedFile.EndsWith(StringDecoder.awm(-1808572558)))
                        {
                            this.fileHelper.DeleteFile(copiedFile);
                        }
                        if (sourceKind == LocationKind.FTP)
                        {
                            this.fileHelper.DeleteFile(workFile);
                        }
                    }
                    else
                    {
                        // For an FTP target, the file is staged under workDir at the same relative
                        // folder. The upload later reads it from there using the file name of
                        // copiedFile.
                        if (!this.fileHelper.DirectoryExists(workDir + relativeDir))
                        {
                            this.fileHelper.CreateDirectory(workDir + relativeDir);
                        }
                        string localSubDir = relativeDir;
                        // On Windows, any '/' in the relative folder is turned into '\\' for the
                        // local staging path. The forward-slash form is kept in relativeDir for
                        // the upload.
                        if (platform == PlatformKind.Windows)
                        {
                            localSubDir = relativeDir.Replace('/', '\\');
                        }
                        // When the output already sits at the staging destination path, no copy is
                        // made and the step counts as successful.
                        if (copiedFile != Path.Combine(workDir + localSubDir, sourceFiles[(int)differences[i]] + StringDecoder.awm(-1808572558)))
                        {
                            copied = this.fileHelper.CopyFile(copiedFile, Path.Combine(workDir + localSubDir, Path.GetFileName(copiedFile)));
                        }
                        else
                        {
                            copied = true;
                        }
                        if (copiedFile.EndsWith(StringDecoder.awm(-1808572558)))
                        {
                            this.fileHelper.DeleteFile(copiedFile);
                        }
                    }
                    // A failed copy sets copyFailed, which keeps this file from being uploaded.
                    // The next difference is still processed.
                    if (copied)
                    {
                        Console.WriteLine(StringDecoder.awm(-1808572958));
                    }
                    else
                    {
                        Console.WriteLine(StringDecoder.awm(-1808573035));
                        copyFailed = true;
                    }
                }
                else
                {
                    Console.WriteLine(StringDecoder.awm(-1808573035));
                    copyFailed = true;
                }
            }
            // Uploading happens only for an FTP target with uploadToTarget set and no failure for
            // this file. Otherwise the staged file stays in workDir.
            if (targetKind == LocationKind.FTP)
            {
                if (uploadToTarget && !copyFailed)
                {
                    // relativeDir is converted to the separator used on the server and joined to
                    // targetFtpPath. CreateFtpDirectories then builds any missing folders beneath
                    // targetFtpPath, step by step.
                    relativeDir = relativeDir.Replace(StringDecoder.awm(-1808572935), StringDecoder.awm(-1808574459));
                    string remoteSubDir = this.NormalizeSlashes(relativeDir);
                    string remoteDir = this.NormalizeSlashes(targetFtpPath + remoteSubDir);
                    Console.WriteLine(StringDecoder.awm(-1808573052) + remoteDir);
                    this.ConnectTarget(ref targetClient);
                    if (relativeDir != string.Empty)
                    {
                        this.CreateFtpDirectories(remoteSubDir, targetFtpPath, ref targetClient);
                    }
                    targetClient.ChDir(remoteDir);
                    FileInfo uploadInfo = new FileInfo(Path.Combine(workDir + remoteSubDir, Path.GetFileName(copiedFile)));
                    // Put is retried with no limit. After a failure, the remote folder is listed:
                    // a file with the same name and the same byte count counts as uploaded (for
                    // example, 5000000 local and 5000000 remote), while anything else triggers
                    // Resume and another Put.
                    while (true)
                    {
                        try
                        {
                            targetClient.TransferNotifyInterval = uploadInfo.Length / 80L;
                            targetClient.Put(Path.Combine(workDir + remoteSubDir, Path.GetFileName(copiedFile)), Path.GetFileName(copiedFile));
                            try
                            {
                                if (this.GetCursorColumn() != 0)
                                {
                                    Console.Write(StringDecoder.awm(-1808573852));
                                }
                            }
                            catch
                            {
                            }
                        }
                        catch (Exception ex)
                        {
                            try
                            {
                                if (this.GetCursorColumn() != 0)
                                {
                                    Console.Write(StringDecoder.awm(-1808573852));
                                }
                            }
                            catch
                            {
                            }
                            Console.WriteLine(ex.Message);
                            if (!targetClient.IsConnected)
                            {
                                this.ConnectTarget(ref targetClient);
                            }
                            FTPFile[] remoteFiles = targetClient.DirDetails(remoteDir);
                            int k = 0;
                            for (; k < remoteFiles.Length; k++)
                            {
                                if (remoteFiles[k].Name == uploadInfo.Name)
                                {
                                    break;
                                }
                            }
                            if (k < remoteFiles.Length && remoteFiles[k].Size == uploadInfo.Length)
                            {
                                Console.WriteLine(StringDecoder.awm(-1808573008));
                            }
                            else
                            {
                                Console.WriteLine(StringDecoder.awm(-1808573375));
                                targetClient.Resume();
                                continue;
                            }
                        }
                        break;
                    }
                    targetClient.Quit();
                    targetClient.QuitImmediately();
                }
            }
            // The failure flag is per file, so one failed file does not block the uploads of later
            // files.
            copyFailed = false;
        }
        // When staging without uploading, the workDir path is printed so the staged files can be
        // found.
        if (targetKind == LocationKind.FTP && !uploadToTarget)
        {
            Console.WriteLine(StringDecoder.awm(-1808573318) + workDir);
        }
        // Deletion removes every staged file as well, including the ones that were not uploaded
        // because uploadToTarget was off.
        if (cleanupWorkDir)
        {
            this.fileHelper.DeleteDirectory(workDir);
        }
        if (!this.runMode.IsBatch())
        {
            this.InvokeCompletion();
        }
    }

    /// <summary>
    /// Called only at the end of interactive runs. It passes this instance to a Dispatcher call and
    /// discards the returned value.
    /// </summary>
    private void InvokeCompletion()
    {
        Dispatcher.kp().mf(Dispatcher.kq(), "#KcE&kiqBu", new object[] { this });
    }

    /// <summary>
    /// Prints one mark per notification, so the console shows transfer progress as a row of marks.
    /// </summary>
    private void OnBytesTransferred(object sender, BytesTransferredEventArgs e)
    {
        Console.Write(StringDecoder.awm(-1808573233));
    }

    /// <summary>
    /// The template name depends on the platform. It is copied from appDirectory under the
    /// requested name, and RunSync then returns so the copy can be edited before the next run.
    /// </summary>
    private void CreateSampleConfig(string fileName)
    {
        string sampleName = StringDecoder.awm(-1808573200);
        if (Environment.OSVersion.Platform == PlatformID.Unix)
        {
            sampleName = StringDecoder.awm(-1808573214);
        }
        this.fileHelper.CopyFile(Path.Combine(this.appDirectory, sampleName), Path.Combine(this.appDirectory, fileName));
        Console.WriteLine(StringDecoder.awm(-1808573286));
        Console.WriteLine(StringDecoder.awm(-1808580037));
        if (!this.runMode.IsBatch())
        {
            Console.ReadLine();
        }
    }

    /// <summary>
    /// Walks an FTP tree depth-first. Each file adds its folder (the path as built, not normalized)
    /// to folders and its name to files, in step. Subfolders are listed before the current folder's
    /// files are added, and the walk recurses unless disableRecursion is set.
    /// </summary>
    private void ListFtpFiles(string path, ref ArrayList files, ref ArrayList folders, ref FTPClient client, ref bool verbose, ref bool abort, string side)
    {
        int i;
        FTPFile[] entries;
        // A failing directory request is retried until it succeeds. The client is closed and
        // reconnected through the method chosen by side, again with unlimited attempts. A side
        // matching neither constant retries immediately without reconnecting.
        while (true)
        {
            bool connected;
            try
            {
                entries = client.DirDetails(this.NormalizeSlashes(path));
                break;
            }
            catch (Exception ex)
            {
                Console.WriteLine(StringDecoder.awm(-1808573852) + ex.Message);
                Console.WriteLine(StringDecoder.awm(-1808575644));
                client.QuitImmediately();
                if (side == StringDecoder.awm(-1808573786))
                {
                    connected = this.ConnectSource(ref client);
                    while (!connected)
                    {
                        Console.Write(StringDecoder.awm(-1808575733));
                        connected = this.ConnectSource(ref client);
                    }
                }
                else if (side == StringDecoder.awm(-1808574430))
                {
                    connected = this.ConnectTarget(ref client);
                    while (!connected)
                    {
                        Console.Write(StringDecoder.awm(-1808575526));
                        connected = this.ConnectTarget(ref client);
                    }
                }
            }
        }
        for (i = 0; i < entries.Length; i++)
        {
            if (entries[i].Dir)
            {
                // Two fixed directory names are always skipped on both sides, before any other
                // test, so they never produce output or recursion.
                if (entries[i].Name == StringDecoder.awm(-1808578528) || entries[i].Name == StringDecoder.awm(-1808575505))
                {
                    continue;
                }
                if (verbose)
                {
                    Console.WriteLine(StringDecoder.awm(-1808575600) + path + StringDecoder.awm(-1808574459) + entries[i].Name);
                }
                else
                {
                    Console.Write(StringDecoder.awm(-1808575609));
                }
                bool marked;
                // The marker and special-name rules apply only when listing the source side and
                // only when their flags are on. Target trees are always listed in full.
                if (side == StringDecoder.awm(-1808573786) && this.skipMarkedDirs)
                {
                    marked = entries[i].Name == StringDecoder.awm(-1808574289);
                }
                else
                {
                    marked = false;
                }
                bool special;
                if (side == StringDecoder.awm(-1808573786) && this.skipSpecialEntries)
                {
                    special = entries[i].Name == StringDecoder.awm(-1808575601) || entries[i].Name == StringDecoder.awm(-1808575566) || entries[i].Name == StringDecoder.awm(-1808575582) || entries[i].Name.EndsWith(StringDecoder.awm(-1808575913));
                }
                else
                {
                    special = false;
                }
                if (marked | special)
                {
                    if (verbose)
                    {
                        Console.WriteLine(StringDecoder.awm(-1808575910) + path + StringDecoder.awm(-1808574459) + entries[i].Name);
                    }
                    continue;
                }
                if (!this.disableRecursion)
                {
                    this.ListFtpFiles(path + StringDecoder.awm(-1808574459) + entries[i].Name, ref files, ref folders, ref client, ref verbose, ref abort, side);
                }
                if (abort)
                {
                    return;
                }
                continue;
            }
            // Only non-directory entries reach this point, so folders[n] is the directory that
            // holds files[n].
            folders.Add(path);
            files.Add(entries[i].Name);
        }
    }

    /// <summary>
    /// Lists the parent of path (the text before the last separator string) and reports true only
    /// if an entry with the last segment's name is a directory. A listing error, or a path with no
    /// separator (Substring then throws inside the try), returns false.
    /// </summary>
    private bool FtpDirectoryExists(ref FTPClient client, string path)
    {
        FTPFile[] entries;
        try
        {
            entries = client.DirDetails(path.Substring(0, path.LastIndexOf(StringDecoder.awm(-1808574459))));
        }
        catch
        {
            return false;
        }
        foreach (FTPFile entry in entries)
        {
            string lastPart = path.Substring(path.LastIndexOf('/'));
            if (entry.Name == lastPart.Trim('/') && entry.Dir)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Splits subPath on the separator string and walks from basePath, creating each missing
    /// segment. Before each step it changes into the current folder and lists it, creates the
    /// segment relative to that working folder, then appends the segment to current. Empty
    /// segments, such as those from doubled separators, are skipped.
    /// </summary>
    private void CreateFtpDirectories(string subPath, string basePath, ref FTPClient client)
    {
        // The separator is prefixed and a second form is converted to it, so start is always 1.
        // For example, with separator s, "sasb" yields parts "a" and "b", and a trailing separator
        // adds an empty part that the walk ignores.
        subPath = StringDecoder.awm(-1808574459) + subPath;
        subPath = subPath.Replace(StringDecoder.awm(-1808572935), StringDecoder.awm(-1808574459));
        int i;
        ArrayList parts = new ArrayList();
        int k;
        int start;
        string current;
        FTPFile[] entries;
        bool exists = false;
        TextSlicer slicer = new TextSlicer();
        if (slicer.Mid(subPath, 0, 1) == StringDecoder.awm(-1808574459))
        {
            start = 1;
        }
        else
        {
            start = 0;
        }
        for (i = 1; i < subPath.Length; i++)
        {
            if (slicer.Mid(subPath, i, 1) == StringDecoder.awm(-1808574459))
            {
                parts.Add(slicer.Mid(subPath, start, i - start));
                start = i + 1;
            }
            if (i == subPath.Length - 1)
            {
                parts.Add(slicer.Mid(subPath, start, i - start + 1));
            }
        }
        current = basePath;
        for (k = 0; k < parts.Count; k++)
        {
            if (parts[k].ToString() != string.Empty)
            {
                if (current != string.Empty)
                {
                    client.ChDir(current);
                }
                entries = client.DirDetails(current);
                for (i = 0; i < entries.Length; i++)
                {
                    if (entries[i].Name == parts[k].ToString() && entries[i].Dir)
                    {
                        exists = true;
                        break;
                    }
                }
                if (!exists & parts[k].ToString() != string.Empty)
                {
                    try
                    {
                        // MkDir errors whose message contains a fixed text are ignored, so an
                        // existing folder does not stop the walk. Other errors are rethrown with
                        // the same message and inner exception but without the original stack.
                        client.MkDir(parts[k].ToString());
                    }
                    catch (Exception ex)
                    {
                        if (!ex.Message.ToLower().Contains(StringDecoder.awm(-1808575926)))
                        {
                            throw new Exception(ex.Message, ex.InnerException);
                        }
                    }
                }
                current = current + StringDecoder.awm(-1808574459) + parts[k];
                exists = false;
            }
        }
    }

    /// <summary>
    /// Creates directory first, so a missing folder yields an empty listing instead of an
    /// exception. Subdirectories are handled depth-first before the folder's own files, and each
    /// file's folder is taken from its path up to the last separator.
    /// </summary>
    public void ListLocalFiles(ref string directory, ref ArrayList files, ref ArrayList folders, ref bool verbose, bool isSource, ref string rootDir)
    {
        string[] entries;
        string relative = string.Empty;
        this.fileHelper.CreateDirectory(directory);
        entries = this.fileHelper.GetDirectories(directory);
        for (int i = 0; i < entries.Length; i++)
        {
            if (verbose)
            {
                Console.WriteLine(StringDecoder.awm(-1808575600) + entries[i]);
            }
            else
            {
                Console.Write(StringDecoder.awm(-1808575609));
            }
            if (isSource)
            {
                // The relative path is measured from rootDir plus one separator. For example,
                // "/srv/in/cache" under "/srv/in" gives "cache", and a nested "/srv/in/a/cache"
                // gives "a/cache", which matches only the fixed-ending rule.
                relative = entries[i].Substring(rootDir.Length + 1);
            }
            if ((isSource && this.skipMarkedDirs && relative == StringDecoder.awm(-1808574289)) || (isSource && this.skipSpecialEntries && (relative == StringDecoder.awm(-1808575601) || relative == StringDecoder.awm(-1808575566) || relative == StringDecoder.awm(-1808575873) || relative.EndsWith(StringDecoder.awm(-1808575913)))))
            {
                if (verbose)
                {
                    Console.WriteLine(StringDecoder.awm(-1808575910) + entries[i]);
                }
            }
            else if (!this.disableRecursion)
            {
                this.ListLocalFiles(ref entries[i], ref files, ref folders, ref verbose, isSource, ref rootDir);
            }
        }
        entries = this.fileHelper.GetFiles(directory);
        for (int j = 0; j < entries.Length; j++)
        {
            files.Add(Path.GetFileName(entries[j]));
            folders.Add(entries[j].Substring(0, entries[j].LastIndexOf(Path.DirectorySeparatorChar)));
        }
    }

    /// <summary>
    /// Every match of a fixed pattern is replaced with the separator string. Both sides of each
    /// folder comparison pass through this method so that their path forms agree.
    /// </summary>
    public string NormalizeSlashes(string value)
    {
        return Regex.Replace(value, StringDecoder.awm(-1808575903), StringDecoder.awm(-1808574459));
    }

    /// <summary>
    /// For each of the seven recognised modes, the installed number is read from the first line of
    /// that mode's listing file, or 0 if the file is missing. The available number is fetched from
    /// updateUrl. If it is larger, a new file is downloaded, the old listing is moved to a backup
    /// name, and the updater process runs to completion. Any exception is printed and swallowed, so
    /// syncing continues.
    /// </summary>
    private void CheckForUpdates(string mode, string platformName, string updateUrl, string versionTag)
    {
        Process updater;
        int installed = 0;
        byte[] data;
        int available = 0;
        updater = new Process();
        updater.StartInfo.WorkingDirectory = this.appDirectory;
        if (platformName == StringDecoder.awm(-1808575894))
        {
            updater.StartInfo.FileName = StringDecoder.awm(-1808575976);
            updater.StartInfo.Arguments = StringDecoder.awm(-1808575987);
        }
        else
        {
            updater.StartInfo.FileName = StringDecoder.awm(-1808573073);
            updater.StartInfo.Arguments = StringDecoder.awm(-1808575946);
        }
        updater.StartInfo.UseShellExecute = true;
        updater.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
        Console.Write(StringDecoder.awm(-1808575944));
        try
        {
            WebClient client;
            TextReader reader;
            if (mode == StringDecoder.awm(-1808578668))
            {
                if (this.fileHelper.FileExists(Path.Combine(this.appDirectory, StringDecoder.awm(-1808578657))))
                {
                    reader = new StreamReader(Path.Combine(this.appDirectory, StringDecoder.awm(-1808578657)));
                    // Convert.ToInt16 accepts surrounding whitespace but throws for text outside
                    // -32768 to 32767. That exception lands in the outer catch and skips the rest
                    // of the check.
                    installed = Convert.ToInt16(reader.ReadLine());
                    reader.Close();
                }
                client = new WebClient();
                client.Headers.Add(StringDecoder.awm(-1808575760), StringDecoder.awm(-1808575775) + versionTag);
                data = client.DownloadData(updateUrl + StringDecoder.awm(-1808575854));
                available = Convert.ToInt16(Encoding.ASCII.GetString(data));
                // For example, installed 12 and available 15 triggers an update. With the listing
                // missing, installed is 0, so any positive server number triggers one.
                if (installed < available)
                {
                    Console.Write(StringDecoder.awm(-1808575871));
                    client.DownloadFile(updateUrl + StringDecoder.awm(-1808576169), Path.Combine(this.appDirectory, StringDecoder.awm(-1808576169)));
                    if (this.fileHelper.FileExists(Path.Combine(this.appDirectory, StringDecoder.awm(-1808576190))))
                    {
                        this.fileHelper.DeleteFile(Path.Combine(this.appDirectory, StringDecoder.awm(-1808576190)));
                    }
                    if (this.fileHelper.FileExists(Path.Combine(this.appDirectory, StringDecoder.awm(-1808578657))))
                    {
                        this.fileHelper.MoveFile(Path.Combine(this.appDirectory, StringDecoder.awm(-1808578657)), Path.Combine(this.appDirectory, StringDecoder.awm(-1808576190)));
                    }
                    if (platformName == StringDecoder.awm(-1808576130))
                    {
                        updater.StartInfo.Arguments += StringDecoder.awm(-1808576169);
                    }
                    else
                    {
                        updater.StartInfo.Arguments += StringDecoder.awm(-1808576158);
                    }
                    updater.Start();
                    updater.WaitForExit();
                    Console.WriteLine(StringDecoder.awm(-1808576225));
                }
                else
                {
                    Console.WriteLine(StringDecoder.awm(-1808576208));
                }
            }
            else if (mode == StringDecoder.awm(-1808578692))
            {
                if (this.fileHelper.FileExists(Path.Combine(this.appDirectory, StringDecoder.awm(-1808578714))))
                {
                    reader = new StreamReader(Path.Combine(this.appDirectory, StringDecoder.awm(-1808578714)));
                    installed = Convert.ToInt16(reader.ReadLine());
                    reader.Close();
                }
                client = new WebClient();
                client.Headers.Add(StringDecoder.awm(-1808575760), StringDecoder.awm(-1808575775) + versionTag);
                data = client.DownloadData(updateUrl + StringDecoder.awm(-1808576043));
                available = Convert.ToInt16(Encoding.ASCII.GetString(data));
                if (installed < available)
                {
                    Console.Write(StringDecoder.awm(-1808575871));
                    client.DownloadFile(updateUrl + StringDecoder.awm(-1808576060), Path.Combine(this.appDirectory, StringDecoder.awm(-1808576009)));
                    if (this.fileHelper.FileExists(Path.Combine(this.appDirectory, StringDecoder.awm(-1808576031))))
                    {
                        this.fileHelper.DeleteFile(Path.Combine(this.appDirectory, StringDecoder.awm(-1808576031)));
                    }
                    if (this.fileHelper.FileExists(Path.Combine(this.appDirectory, StringDecoder.awm(-1808578714))))
                    {
                        this.fileHelper.MoveFile(Path.Combine(this.appDirectory, StringDecoder.awm(-1808578714)), Path.Combine(this.appDirectory, StringDecoder.awm(-1808576031)));
                    }
                    if (platformName == StringDecoder.awm(-1808576130))
                    {
                        updater.StartInfo.Arguments += StringDecoder.awm(-1808576009);
                    }
                    else
                    {
                        updater.StartInfo.Arguments += StringDecoder.awm(-1808576100);
                    }
                    updater.Start();
                    updater.WaitForExit();
                    Console.WriteLine(StringDecoder.awm(-1808576225));
                }
                else
                {
                    Console.WriteLine(StringDecoder.awm(-1808576208));
                }
            }
            else if (mode == StringDecoder.awm(-1808578796))
            {
                if (this.fileHelper.FileExists(Path.Combine(this.appDirectory, StringDecoder.awm(-1808578792))))
                {
                    reader = new StreamReader(Path.Combine(this.appDirectory, StringDecoder.awm(-1808578792)));
                    installed = Convert.ToInt16(reader.ReadLine());
                    reader.Close();
                }
                client = new WebClient();
                client.Headers.Add(StringDecoder.awm(-1808575760), StringDecoder.awm(-1808575775) + versionTag);
                data = client.DownloadData(updateUrl + StringDecoder.awm(-1808576120));
                available = Convert.ToInt16(Encoding.ASCII.GetString(data));
                if (available > installed)
                {
                    Console.Write(StringDecoder.awm(-1808576071));
                    client.DownloadFile(updateUrl + StringDecoder.awm(-1808576439), Path.Combine(this.appDirectory, StringDecoder.awm(-1808576410)));
                    if (this.fileHelper.FileExists(Path.Combine(this.appDirectory, StringDecoder.awm(-1808576494))))
                    {
                        this.fileHelper.DeleteFile(Path.Combine(this.appDirectory, StringDecoder.awm(-1808576494)));
                    }
                    if (this.fileHelper.FileExists(Path.Combine(this.appDirectory, StringDecoder.awm(-1808578792))))
                    {
                        this.fileHelper.MoveFile(Path.Combine(this.appDirectory, StringDecoder.awm(-1808578792)), Path.Combine(this.appDirectory, StringDecoder.awm(-1808576494)));
                    }
                    if (platformName == StringDecoder.awm(-1808576130))
                    {
                        updater.StartInfo.Arguments += StringDecoder.awm(-1808576410);
                    }
                    else
                    {
                        updater.StartInfo.Arguments += StringDecoder.awm(-1808576497);
                    }
                    updater.Start();
                    updater.WaitForExit();
                    Console.WriteLine(StringDecoder.awm(-1808576225));
                }
                else
                {
                    Console.WriteLine(StringDecoder.awm(-1808576208));
                }
            }
            else if (mode == StringDecoder.awm(-1808578808))
            {
                if (this.fileHelper.FileExists(Path.Combine(this.appDirectory, StringDecoder.awm(-1808578765))))
                {
                    reader = new StreamReader(Path.Combine(this.appDirectory, StringDecoder.awm(-1808578765)));
                    installed = Convert.ToInt16(reader.ReadLine());
                    reader.Close();
                }
                client = new WebClient();
                client.Headers.Add(StringDecoder.awm(-1808575760), StringDecoder.awm(-1808575775) + versionTag);
                data = client.DownloadData(updateUrl + StringDecoder.awm(-1808576475));
                available = Convert.ToInt16(Encoding.ASCII.GetString(data));
                // CompareTo(...) > 0 is the same test as available > installed used in other
                // branches.
                if (available.CompareTo(installed) > 0)
                {
                    Console.Write(StringDecoder.awm(-1808576299));
                    client.DownloadFile(updateUrl + StringDecoder.awm(-1808576284), Path.Combine(this.appDirectory, StringDecoder.awm(-1808576368)));
                    if (this.fileHelper.FileExists(Path.Combine(this.appDirectory, StringDecoder.awm(-1808576381))))
                    {
                        this.fileHelper.DeleteFile(Path.Combine(this.appDirectory, StringDecoder.awm(-1808576381)));
                    }
                    if (this.fileHelper.FileExists(Path.Combine(this.appDirectory, StringDecoder.awm(-1808578765))))
                    {
                        this.fileHelper.MoveFile(Path.Combine(this.appDirectory, StringDecoder.awm(-1808578765)), Path.Combine(this.appDirectory, StringDecoder.awm(-1808576381)));
                    }
                    if (platformName == StringDecoder.awm(-1808576130))
                    {
                        updater.StartInfo.Arguments += StringDecoder.awm(-1808576368);
                    }
                    else
                    {
                        updater.StartInfo.Arguments += StringDecoder.awm(-1808576321);
                    }
                    updater.Start();
                    updater.WaitForExit();
                    Console.WriteLine(StringDecoder.awm(-1808576225));
                }
                else
                {
                    Console.WriteLine(StringDecoder.awm(-1808576208));
                }
            }
            else if (mode == StringDecoder.awm(-1808578782))
            {
                if (this.fileHelper.FileExists(Path.Combine(this.appDirectory, StringDecoder.awm(-1808578604))))
                {
                    reader = new StreamReader(Path.Combine(this.appDirectory, StringDecoder.awm(-1808578604)));
                    installed = Convert.ToInt16(reader.ReadLine());
                    reader.Close();
                }
                client = new WebClient();
                client.Headers.Add(StringDecoder.awm(-1808575760), StringDecoder.awm(-1808575775) + versionTag);
                data = client.DownloadData(updateUrl + StringDecoder.awm(-1808574636));
                available = Convert.ToInt16(Encoding.ASCII.GetString(data));
                if (available.CompareTo(installed) > 0)
                {
                    Console.Write(StringDecoder.awm(-1808574630));
                    client.DownloadFile(updateUrl + StringDecoder.awm(-1808574616), Path.Combine(this.appDirectory, StringDecoder.awm(-1808574616)));
                    if (this.fileHelper.FileExists(Path.Combine(this.appDirectory, StringDecoder.awm(-1808574694))))
                    {
                        this.fileHelper.DeleteFile(Path.Combine(this.appDirectory, StringDecoder.awm(-1808574694)));
                    }
                    if (this.fileHelper.FileExists(Path.Combine(this.appDirectory, StringDecoder.awm(-1808578604))))
                    {
                        this.fileHelper.MoveFile(Path.Combine(this.appDirectory, StringDecoder.awm(-1808578604)), Path.Combine(this.appDirectory, StringDecoder.awm(-1808574694)));
                    }
                    if (platformName == StringDecoder.awm(-1808576130))
                    {
                        updater.StartInfo.Arguments += StringDecoder.awm(-1808574616);
                    }
                    else
                    {
                        updater.StartInfo.Arguments += StringDecoder.awm(-1808574667);
                    }
                    updater.Start();
                    updater.WaitForExit();
                    Console.WriteLine(StringDecoder.awm(-1808576225));
                }
                else
                {
                    Console.WriteLine(StringDecoder.awm(-1808576208));
                }
            }
            else if (mode == StringDecoder.awm(-1808578598))
            {
                if (this.fileHelper.FileExists(Path.Combine(this.appDirectory, StringDecoder.awm(-1808578612))))
                {
                    reader = new StreamReader(Path.Combine(this.appDirectory, StringDecoder.awm(-1808578612)));
                    installed = Convert.ToInt16(reader.ReadLine());
                    reader.Close();
                }
                client = new WebClient();
                client.Headers.Add(StringDecoder.awm(-1808575760), StringDecoder.awm(-1808575775) + versionTag);
                data = client.DownloadData(updateUrl + StringDecoder.awm(-1808574687));
                available = Convert.ToInt16(Encoding.ASCII.GetString(data));
                if (available.CompareTo(installed) > 0)
                {
                    Console.Write(StringDecoder.awm(-1808574505));
                    client.DownloadFile(updateUrl + StringDecoder.awm(-1808574491), Path.Combine(this.appDirectory, StringDecoder.awm(-1808574491)));
                    if (this.fileHelper.FileExists(Path.Combine(this.appDirectory, StringDecoder.awm(-1808574569))))
                    {
                        this.fileHelper.DeleteFile(Path.Combine(this.appDirectory, StringDecoder.awm(-1808574569)));
                    }
                    if (this.fileHelper.FileExists(Path.Combine(this.appDirectory, StringDecoder.awm(-1808578612))))
                    {
                        this.fileHelper.MoveFile(Path.Combine(this.appDirectory, StringDecoder.awm(-1808578612)), Path.Combine(this.appDirectory, StringDecoder.awm(-1808574569)));
                    }
                    if (platformName == StringDecoder.awm(-1808576130))
                    {
                        updater.StartInfo.Arguments += StringDecoder.awm(-1808574491);
                    }
                    else
                    {
                        updater.StartInfo.Arguments += StringDecoder.awm(-1808574590);
                    }
                    updater.Start();
                    updater.WaitForExit();
                    Console.WriteLine(StringDecoder.awm(-1808576225));
                }
                else
                {
                    Console.WriteLine(StringDecoder.awm(-1808576208));
                }
            }
            else if (mode == StringDecoder.awm(-1808578574))
            {
                if (this.fileHelper.FileExists(Path.Combine(this.appDirectory, StringDecoder.awm(-1808578587))))
                {
                    reader = new StreamReader(Path.Combine(this.appDirectory, StringDecoder.awm(-1808578587)));
                    installed = Convert.ToInt16(reader.ReadLine());
                    reader.Close();
                }
                client = new WebClient();
                client.Headers.Add(StringDecoder.awm(-1808575760), StringDecoder.awm(-1808575775) + versionTag);
                data = client.DownloadData(updateUrl + StringDecoder.awm(-1808574530));
                available = Convert.ToInt16(Encoding.ASCII.GetString(data));
                if (available.CompareTo(installed) > 0)
                {
                    Console.Write(StringDecoder.awm(-1808574547));
                    client.DownloadFile(updateUrl + StringDecoder.awm(-1808574852), Path.Combine(this.appDirectory, StringDecoder.awm(-1808574852)));
                    if (this.fileHelper.FileExists(Path.Combine(this.appDirectory, StringDecoder.awm(-1808574865))))
                    {
                        this.fileHelper.DeleteFile(Path.Combine(this.appDirectory, StringDecoder.awm(-1808574865)));
                    }
                    if (this.fileHelper.FileExists(Path.Combine(this.appDirectory, StringDecoder.awm(-1808578587))))
                    {
                        this.fileHelper.MoveFile(Path.Combine(this.appDirectory, StringDecoder.awm(-1808578587)), Path.Combine(this.appDirectory, StringDecoder.awm(-1808574865)));
                    }
                    if (platformName == StringDecoder.awm(-1808576130))
                    {
                        updater.StartInfo.Arguments += StringDecoder.awm(-1808574852);
                    }
                    else
                    {
                        updater.StartInfo.Arguments += StringDecoder.awm(-1808574949);
                    }
                    updater.Start();
                    updater.WaitForExit();
                    Console.WriteLine(StringDecoder.awm(-1808576225));
                }
                else
                {
                    Console.WriteLine(StringDecoder.awm(-1808576208));
                }
            }
        }
        catch (Exception ex)
        {
            // Every failure in the update check, network or parsing, ends up here. RunSync
            // continues afterwards with whatever listing file exists.
            Console.WriteLine(StringDecoder.awm(-1808574928) + ex.Message);
        }
    }

    /// <summary>
    /// Always drops any existing session first, then sets host, port, a 60000 ms timeout and
    /// lenient reply checking before connecting. The data connection mode is set after Connect
    /// because it applies to later transfers, and the transfer type is binary. Failures are
    /// printed, the client is closed, and the result is whatever Connected reports.
    /// </summary>
    private bool ConnectSource(ref FTPClient ftpClient)
    {
        ftpClient.QuitImmediately();
        try
        {
            ftpClient.StrictReturnCodes = false;
            ftpClient.RemoteHost = this.sourceHost;
            ftpClient.ControlPort = int.Parse(this.sourcePort);
            ftpClient.Timeout = 60000;
            ftpClient.Connect();
            if (this.sourceUsesActiveMode)
            {
                ftpClient.ConnectMode = FTPConnectMode.ACTIVE;
            }
            else
            {
                ftpClient.ConnectMode = FTPConnectMode.PASV;
            }
            ftpClient.Login(this.sourceUser, this.sourcePassword);
            ftpClient.TransferType = FTPTransferType.BINARY;
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex.Message);
            ftpClient.QuitImmediately();
        }
        return ftpClient.Connected;
    }

    /// <summary>
    /// Mirrors ConnectSource using the target fields. Callers either retry on false (three times in
    /// RunSync, without limit in ListFtpFiles) or ignore the result, as the copy and delete steps
    /// do.
    /// </summary>
    private bool ConnectTarget(ref FTPClient ftpClient)
    {
        ftpClient.QuitImmediately();
        try
        {
            ftpClient.StrictReturnCodes = false;
            ftpClient.RemoteHost = this.targetHost;
            ftpClient.ControlPort = int.Parse(this.targetPort);
            ftpClient.Timeout = 60000;
            ftpClient.Connect();
            if (this.targetUsesActiveMode)
            {
                ftpClient.ConnectMode = FTPConnectMode.ACTIVE;
            }
            else
            {
                ftpClient.ConnectMode = FTPConnectMode.PASV;
            }
            ftpClient.Login(this.targetUser, this.targetPassword);
            ftpClient.TransferType = FTPTransferType.BINARY;
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex.Message);
            ftpClient.QuitImmediately();
        }
        return ftpClient.Connected;
    }

    /// <summary>
    /// Returns 0 when Console.CursorLeft cannot be read in batch mode. In interactive mode, the
    /// same failure prints a message and throws, which the callers' empty catch blocks absorb
    /// except in the copy loop header.
    /// </summary>
    private int GetCursorColumn()
    {
        int column = 0;
        try
        {
            column = Console.CursorLeft;
        }
        catch (Exception)
        {
            if (!this.runMode.IsBatch())
            {
                Console.WriteLine(StringDecoder.awm(-1808574936));
                throw new Exception(StringDecoder.awm(-1808574828));
            }
        }
        return column;
    }

    /// <summary>
    /// Selects between the lister and connection paths for each side. Only the "ftp" configuration
    /// value yields FTP.
    /// </summary>
    private enum LocationKind
    {
        FTP = 0,
        Local = 1,
    }

    /// <summary>
    /// Fixed once in RunSync from Environment.OSVersion, and passed to CheckForUpdates as its
    /// ToString() text.
    /// </summary>
    private enum PlatformKind
    {
        Windows = 0,
        Linux = 1,
    }
}
