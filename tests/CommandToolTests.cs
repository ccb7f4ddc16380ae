/*
 * Runs the real tools (the raw2dng tool from the Tools folder, dcraw, ffmpeg, RAW2GPCF and plain
 * shell commands) through CommandTool on small clips that TestClip makes in fresh folders. Each
 * test checks one way of running a tool: the returned log, the exit code, captured stdout, or the
 * asynchronous progress and finished events. RunAsync turns the asynchronous path into a blocking
 * call by waiting on an event set from the finished handler. The progress list is filled from
 * event handlers and read only after that wait.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using RAWanizer;
using Xunit;

public class CommandToolTests
{
    /// <summary>
    /// Executables sit in a Tools folder beside the test binary. Tests that pass a full path use
    /// it, while the constructors that take only a tool type are expected to find their tool on
    /// their own.
    /// </summary>
    static readonly string Tools = Path.Combine(Application.StartupPath, "Tools");

    /// <summary>A clip of three frames and, with dngs, its DNG frames beside it.</summary>
    static string Clip(bool dngs = false)
    {
        string clip = Path.Combine(TestClip.NewFolder(), "A001.RAW");
        TestClip.Make(clip, 3);
        if (dngs)
        {
            // The prefix is relative, so the working folder decides where the frames land. Each
            // name is the prefix plus a six-digit frame index, e.g. A001-000001.dng.
            new CommandTool(CommandTool.CommandToolTypeEnum.Raw2dng).RunCommand("\"" + clip + "\" A001-", Path.GetDirectoryName(clip));
        }
        return clip;
    }

    /// <summary>
    /// Blocks until OnCommandFinished fires and returns its CommandInfo, so asynchronous tests can
    /// assert in order. Handlers are attached before RunCommandAsync so that no early event is
    /// missed.
    /// </summary>
    static CommandResult RunAsync(CommandTool tool, string parameters, List<CommandProgressEventArgs> progress, string outputFile = null, string workingDirectory = null)
    {
        CommandResult result = null;
        ManualResetEvent finished = new ManualResetEvent(false);
        // Progress may be raised off the test thread, so adds go through a lock on the list
        // itself.
        tool.OnCommandProgress += (sender, e) => { lock (progress) progress.Add(e); };
        // The result is stored before the event is set, so the waiting thread reads it once
        // WaitOne returns.
        tool.OnCommandFinished += (sender, e) => { result = e.CommandInfo; finished.Set(); };
        // The last argument is the caller's estimate of the total frames, which tool output can
        // replace.
        tool.RunCommandAsync(parameters, null, outputFile, workingDirectory, 10);
        // WaitOne gives false after 60 s, so a tool that never finishes fails the test instead of
        // hanging it.
        Assert.True(finished.WaitOne(60000), "not finished");
        return result;
    }

    [Fact]
    public void RunCommandReturnsTheLogOfTheToolType()
    {
        string clip = Clip();
        string folder = Path.GetDirectoryName(clip);

        string raw2dngLog = new CommandTool(CommandTool.CommandToolTypeEnum.Raw2dng).RunCommand("\"" + clip + "\" A001-", folder);
        // Frames count from 0, so the last of three logs "frame 2 of 3".
        Assert.Contains("Processing frame 2 of 3... done", raw2dngLog);

        string tiff = Path.Combine(folder, "out.tiff");
        // The paths are absolute, so no working folder is passed. -T asks dcraw for a TIFF, and -v
        // for the verbose log whose "Loading" line is checked.
        string dcrawLog = new CommandTool(CommandTool.CommandToolTypeEnum.Dcraw).RunCommand("-v -T -O \"" + tiff + "\" \"" + Path.Combine(folder, "A001-000000.dng") + "\"");
        Assert.Contains("Loading", dcrawLog);
        TestClip.AssertPicture(new System.Drawing.Bitmap(tiff));

        // A General tool redirects nothing and is still waited for.
        Assert.Equal("", new CommandTool("/bin/sh").RunCommand("-c \"sleep 1; touch done\"", folder));
        Assert.True(File.Exists(Path.Combine(folder, "done")));
    }

    [Fact]
    public void RunCommandWindowIsTrueOnlyOnExitCodeZero()
    {
        string clip = Clip();
        CommandTool raw2dng = new CommandTool(Path.Combine(Tools, "raw2dng.exe"));
        // The output prefix is a full path here, so the frames land beside the clip without a
        // working folder.
        Assert.True(raw2dng.RunCommandWindow("\"" + clip + "\" " + Path.Combine(Path.GetDirectoryName(clip), "W-")));
        Assert.True(File.Exists(Path.Combine(Path.GetDirectoryName(clip), "W-000002.dng")));
        // The tool fails on a missing clip and exits with 1, which RunCommandWindow must report as
        // false.
        Assert.False(raw2dng.RunCommandWindow("\"" + clip + ".missing\" W-"));
    }

    [Fact]
    public async Task RunCommandStreamReturnsStdoutAndNullWhenCanceled()
    {
        // Removing the extension leaves …/A001, which the "-000001.dng" suffix turns into the
        // second frame's name.
        string dng = Path.ChangeExtension(Clip(true), null) + "-000001.dng";
        TestClip.AssertPicture(TestClip.Develop(dng));

        // sleep writes nothing and runs 30 s, which leaves time to cancel RunCommandStream while
        // it reads stdout.
        CommandTool sleep = new CommandTool("/bin/sleep", CommandTool.CommandToolTypeEnum.DcrawStdOut);
        Stopwatch watch = Stopwatch.StartNew();
        Task<MemoryStream> run = Task.Run(() => sleep.RunCommandStream("30", 1000));
        Thread.Sleep(500);
        sleep.CancelTask();
        Assert.Null(await run);
        // A canceled run must return null well before sleep would end by itself.
        Assert.True(watch.Elapsed.TotalSeconds < 20);
    }

    [Fact]
    public void RunCommandAsyncReportsRaw2dngProgressThenSuccess()
    {
        string clip = Clip();
        List<CommandProgressEventArgs> progress = new List<CommandProgressEventArgs>();
        CommandTool raw2dng = new CommandTool(CommandTool.CommandToolTypeEnum.Raw2dng);
        // The last frame is named as the expected output. Success then also means that file
        // exists.
        CommandResult result = RunAsync(raw2dng, "\"" + clip + "\" A001-", progress, Path.ChangeExtension(clip, null) + "-000002.dng", Path.GetDirectoryName(clip));
        Assert.True(result.Success);
        Assert.False(raw2dng.IsAsyncRunning);
        // Current 2 and Total 3 come from the "Processing frame 2 of 3" line.
        Assert.Contains(progress, p => p.Current == 2 && p.Total == 3);
    }

    [Fact]
    public void RunCommandAsyncParsesFFmpegAndCineformProgress()
    {
        string clip = Clip();
        List<CommandProgressEventArgs> progress = new List<CommandProgressEventArgs>();
        string video = Path.ChangeExtension(clip, ".mp4");
        // lavfi testsrc makes 50 synthetic 64x64 frames. ffmpeg's stats lines begin with "frame=",
        // and the last one reports 50.
        CommandResult result = RunAsync(new CommandTool(CommandTool.CommandToolTypeEnum.FFmpeg), "-f lavfi -i testsrc=size=64x64:rate=25 -frames:v 50 -y \"" + video + "\"", progress, video);
        Assert.True(result.Success);
        Assert.Contains(progress, p => p.Current == 50 && p.RawOutputLine.StartsWith("frame="));

        progress.Clear();
        string cineform = Path.ChangeExtension(clip, ".avi");
        result = RunAsync(new CommandTool(Path.Combine(Tools, "RAW2GPCF.exe"), CommandTool.CommandToolTypeEnum.Cineform), "\"" + clip + "\" \"" + cineform + "\"", progress, cineform);
        Assert.True(result.Success);
        // The "frames 3" line replaces the caller's estimate of 10.
        Assert.Contains(progress, p => p.Current == 3 && p.Total == 3);
    }

    [Fact]
    public void RunCommandAsyncFailsOnAnErrorOrAMissingOutput()
    {
        string clip = Clip();
        List<CommandProgressEventArgs> progress = new List<CommandProgressEventArgs>();
        CommandTool raw2dng = new CommandTool(CommandTool.CommandToolTypeEnum.Raw2dng);
        Assert.False(RunAsync(raw2dng, "\"" + clip + ".missing\" A001-", progress).Success);
        // /bin/true exits with 0, yet the named output file is missing, so the run must still
        // fail.
        Assert.False(RunAsync(new CommandTool("/bin/true"), "", progress, clip + ".missing").Success);
        // A tool that ends at once still finishes with a result.
        Assert.False(RunAsync(new CommandTool("/bin/false"), "", progress).Success);
    }

    [Fact]
    public void CancelAsyncTaskStopsTheTool()
    {
        string video = Path.ChangeExtension(Clip(), ".mkv");
        CommandTool ffmpeg = new CommandTool(CommandTool.CommandToolTypeEnum.FFmpeg);
        // -re reads the input at its own rate, so 60 s of testsrc keeps ffmpeg busy long after the
        // cancel.
        ffmpeg.RunCommandAsync("-re -f lavfi -i testsrc=rate=25 -t 60 -y \"" + video + "\"", null, video);
        Thread.Sleep(1500);
        ffmpeg.CancelAsyncTask();
        Thread.Sleep(500);
        long length = new FileInfo(video).Length;
        Thread.Sleep(1500);
        // The file size, taken after the cancel and again 1.5 s later, must not grow, so nothing
        // is written after the cancel.
        Assert.Equal(length, new FileInfo(video).Length);
        Assert.False(ffmpeg.IsAsyncRunning);
    }

    [Fact]
    public void GetPercentageRoundsAndClampsTo100()
    {
        // 29 / 472 is about 6.1 %, which gives 6.
        Assert.Equal(6, new CommandProgressEventArgs { Current = 29, Total = 472 }.GetPercentage());
        // 500 / 472 would be over 100 %, so the result is clamped to 100.
        Assert.Equal(100, new CommandProgressEventArgs { Current = 500, Total = 472 }.GetPercentage());
    }
}
