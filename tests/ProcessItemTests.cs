/*
 * Drives ProcessItem through its steps on generated clips: merging split parts, extracting DNG
 * frames, developing thumbs and TIFFs with dcraw, encoding videos, aborting, and laying out
 * folders. TestClip.Run calls one step and collects its status reports; the last report is the
 * finishing one, carrying Success and Log. The steps build on each other's output: extraction
 * feeds conversion, and conversion feeds the proxy video. WithVideoTiffs moves the proxy TIFFs
 * into the video sequence folder to feed MakeVideoFromTiff. Settings.Default.UseCameraFps is
 * shared application state, so the test that changes it puts it back in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using RAWanizer;
using RAWanizer.Properties;
using Xunit;

public class ProcessItemTests
{
    /// <summary>
    /// Expected paths are built with the running system's separator so they compare equal to the
    /// item's own.
    /// </summary>
    static readonly char S = Path.DirectorySeparatorChar;

    /// <summary>A clip of five frames, extracted into A001-dng when asked.</summary>
    static ProcessItem Extracted(GlobalSettings globalSettings = null, bool extract = true, int frames = 5)
    {
        string clip = Path.Combine(TestClip.NewFolder(), "A001.RAW");
        TestClip.Make(clip, frames);
        ProcessItem item = TestClip.Item(clip, globalSettings);
        if (extract)
        {
            // Extraction must succeed before any test goes on to later steps.
            Assert.True(TestClip.Run(item, item.ExtractDngFromRaw).Last().Success);
        }
        return item;
    }

    static string[] Names(string folder, string pattern)
    {
        // Sorted names keep comparisons from depending on the file system's listing order.
        return Directory.GetFiles(folder, pattern).Select(Path.GetFileName).OrderBy(n => n).ToArray();
    }

    [Fact]
    public void ItemsFromAClipAFolderOrANameSetTargetAndPrefix()
    {
        string folder = TestClip.NewFolder();
        string clip = Path.Combine(folder, "A001.RAW");
        // With partSize the clip is written as numbered parts. This one is expected to give .R00
        // to .R04, listed in order by SplitFiles.
        TestClip.Make(clip, 3, partSize: 1000);
        ProcessItem item = TestClip.Item(clip);
        Assert.Equal(new[] { "A001.R00", "A001.R01", "A001.R02", "A001.R03", "A001.R04" }, item.SplitFiles.Select(f => f.Name));
        Assert.Equal(folder, item.ProcessConfig.TargetFolder);
        // By default the target is the clip's own folder, and the prefix is the clip's name plus
        // "-".
        Assert.Equal("A001-", item.ProcessConfig.FilePrefix);

        ProcessItem folderItem = TestClip.Item(folder);
        Assert.True(folderItem.IsFolder);
        Assert.Equal(folder, folderItem.ProcessConfig.TargetFolder);
        // A folder item takes its prefix from the folder's own name.
        Assert.Equal("Day1-", folderItem.ProcessConfig.FilePrefix);

        // Built straight from the constructor, the item keeps the given TargetFolder and still
        // takes its prefix from the clip. It lists no split files even though parts lie beside the
        // clip.
        ProcessItem named = new ProcessItem(clip, null, false, new ProcessSettings { GlobalSettings = new GlobalSettings(), TargetFolder = "/out" });
        Assert.Equal("/out", named.ProcessConfig.TargetFolder);
        Assert.Equal("A001-", named.ProcessConfig.FilePrefix);
        Assert.Empty(named.SplitFiles);
    }

    [Fact]
    public void MergeJoinsThePartsIntoANewClipOrOntoTheClip()
    {
        string clip = Path.Combine(TestClip.NewFolder(), "A001.RAW");
        byte[] joined = TestClip.Make(clip, 3, partSize: 1000);
        string merged = Path.Combine(Path.GetDirectoryName(clip), "M-A001.RAW");
        // A folder already holding the merged file's path makes the merge fail. The failure must
        // come as a single report with error text.
        Directory.CreateDirectory(merged);
        ProcessItem failing = TestClip.Item(clip);
        string error = null;
        Assert.False(Assert.Single(TestClip.Run(failing, () => error = failing.MergeSplitFiles())).Success);
        Assert.NotEmpty(error);
        Directory.Delete(merged);

        // A merged file of an earlier run is replaced.
        File.WriteAllText(merged, "old");
        ProcessItem item = TestClip.Item(clip);
        List<ProcessItemStatusEventArgs> reports = TestClip.Run(item, () => item.MergeSplitFiles());
        // Reports below 100 must arrive before the finishing one.
        Assert.Contains(reports, r => !r.IsFinished && r.Current < 100);
        Assert.True(reports.Last().Success);
        Assert.Equal(joined, File.ReadAllBytes(merged));
        Assert.Equal(merged, item.FullName);
        // After the merge the item points at the merged clip, so later frames take the "M-A001-"
        // prefix. The parts are kept.
        Assert.Equal("M-A001-", item.ProcessConfig.FilePrefix);
        Assert.True(File.Exists(Path.ChangeExtension(clip, ".R04")));

        ProcessItem direct = TestClip.Item(clip, new GlobalSettings { MergeDirectRaw = true });
        Assert.True(TestClip.Run(direct, () => direct.MergeSplitFiles()).Last().Success);
        Assert.Equal(joined, File.ReadAllBytes(clip));
        // With MergeDirectRaw the joined bytes replace A001.RAW itself, and afterwards no part is
        // left beside the two clips.
        Assert.Equal(new[] { "A001.RAW", "M-A001.RAW" }, Names(Path.GetDirectoryName(clip), "*"));
    }

    [Fact]
    public void ExtractWritesDngFramesOfTheClipsPicture()
    {
        ProcessItem item = Extracted(null, false);
        List<ProcessItemStatusEventArgs> reports = TestClip.Run(item, item.ExtractDngFromRaw);
        // Current 4 of Total 5 comes from the tool's report on its last frame.
        Assert.Contains(reports, r => !r.IsFinished && r.Current == 4 && r.Total == 5);
        Assert.True(reports.Last().IsFinished && reports.Last().Success);
        string dngFolder = item.GetDngFolder();
        Assert.Equal(Enumerable.Range(0, 5).Select(i => "A001-00000" + i + ".dng"), Names(dngFolder, "*.dng"));
        TestClip.AssertPicture(TestClip.Develop(Path.Combine(dngFolder, "A001-000004.dng")));
    }

    [Fact]
    public void ExtractKeepsDngsOrMovesTheClipToTheRawTarget()
    {
        string rawTarget = TestClip.NewFolder("raw");
        ProcessItem item = Extracted(new GlobalSettings { CustomRawTarget = rawTarget });
        string wav = Path.ChangeExtension(item.FullName, ".wav");
        // With CustomRawTarget the clip is moved there once extraction succeeds.
        Assert.Equal(new[] { "A001.RAW" }, Names(rawTarget, "*"));
        // Later steps do without the moved clip.
        TestClip.Run(item, () => item.ConvertDngToTiff());
        Assert.True(TestClip.Run(item, () => item.MakeVideoFromTiff(ProcessItem.ProcessTypeEnum.MakeProxyFromTiff)).Last().Success);

        File.Delete(Path.Combine(item.GetDngFolder(), "A001-000004.dng"));
        item.ProcessConfig.GlobalSettings.KeepDng = true;
        // With KeepDng, existing DNGs skip extraction even when a frame is missing, so only four
        // remain.
        Assert.Equal("Dng files already exist", TestClip.Run(item, item.ExtractDngFromRaw).Last().Log);
        Assert.Equal(4, Names(item.GetDngFolder(), "*.dng").Length);

        rawTarget = TestClip.NewFolder("raw");
        ProcessItem withWav = Extracted(new GlobalSettings { CustomRawTarget = rawTarget }, false);
        File.WriteAllText(Path.ChangeExtension(withWav.FullName, ".wav"), "wav");
        TestClip.Run(withWav, withWav.ExtractDngFromRaw);
        Assert.Equal(new[] { "A001.RAW", "A001.wav" }, Names(rawTarget, "*"));
        // A wav beside the clip moves with it to the raw target, and a copy goes into the DNG
        // folder.
        Assert.True(File.Exists(Path.Combine(withWav.GetDngFolder(), "A001.wav")));
    }

    [Fact]
    public void ThumbsOfAClipAreItsFirstMiddleAndLastFrames()
    {
        string clip = Path.Combine(TestClip.NewFolder(), "A001.RAW");
        TestClip.Make(clip, 5, partSize: 2900);
        ProcessItem item = TestClip.Item(clip);
        item.MakeThumbImages(null);

        string thumb = item.GetThumbFolder();
        // Thumbs are renumbered from 000000, and each has a DNG and a JPEG.
        Assert.Equal(new[] { "A001-000000.dng", "A001-000000.jpg", "A001-000001.dng", "A001-000001.jpg", "A001-000002.dng", "A001-000002.jpg" }, Names(thumb, "*"));
        // The picture's right half brightens frame by frame: frames 0, 2 and 4 were taken.
        byte[] right = Names(thumb, "*.dng").Select(n => TestClip.Develop(Path.Combine(thumb, n)).GetPixel(TestClip.Width - 2, 5).G).ToArray();
        Assert.True(right[0] < right[1] && right[1] < right[2]);
        using (Image jpg = Image.FromFile(Path.Combine(thumb, "A001-000002.jpg")))
        {
            // The JPEG thumb is half the clip's width.
            Assert.Equal(TestClip.Width / 2, jpg.Width);
            TestClip.AssertPicture(jpg);
        }
    }

    [Fact]
    public void ThumbsOfAFolderAreCopiesOfItsFirstMiddleAndLastDng()
    {
        ProcessItem extracted = Extracted();
        string folder = Path.Combine(Path.GetDirectoryName(extracted.GetDngFolder()), "A001");
        Directory.Move(extracted.GetDngFolder(), folder);
        ProcessItem item = TestClip.Item(folder);
        item.MakeThumbImages(null);
        // For a folder of DNGs, the first, middle and last are copied under their own names. The
        // middle of five is index 4 / 2 = 2.
        Assert.Equal(new[] { "A001-000000.dng", "A001-000002.dng", "A001-000004.dng" }, Names(item.GetThumbFolder(), "*.dng"));
        Assert.Equal(3, Names(item.GetThumbFolder(), "*.jpg").Length);
    }

    [Fact]
    public void ConvertDevelopsEachDngWithDefaultOrCustomOptions()
    {
        ProcessItem item = Extracted(new GlobalSettings { DcrawInstances = 2 });
        ProcessItemStatusEventArgs finished = TestClip.Run(item, () => item.ConvertDngToTiff()).Last();
        // With two dcraw instances, the finishing report still counts all five frames.
        Assert.True(finished.Success && finished.Current == 5 && finished.Total == 5);
        string tiff = Path.Combine(item.GetProxyTiffFolder(), "A001-000003.tiff");
        using (Image image = Image.FromFile(tiff))
        {
            // Proxy TIFFs are half size unless ProxyFullSize is set.
            Assert.Equal(TestClip.Width / 2, image.Width);
            TestClip.AssertPicture(image);
        }
        Assert.Equal(5, Names(item.GetProxyTiffFolder(), "*.tiff").Length);

        item.ProcessConfig.GlobalSettings.KeepTiff = true;
        // With KeepTiff, existing TIFFs skip the conversion.
        Assert.Equal("Tiff files already exist", TestClip.Run(item, () => item.ConvertDngToTiff()).Last().Log);

        item.ProcessConfig.GlobalSettings.KeepTiff = false;
        item.ProcessConfig.GlobalSettings.ProxyFullSize = true;
        TestClip.Run(item, () => item.ConvertDngToTiff());
        using (Image image = Image.FromFile(tiff))
        {
            // With KeepTiff off, the run replaces the TIFFs, now at full width.
            Assert.Equal(TestClip.Width, image.Width);
        }

        item.ProcessConfig.GlobalSettings.DcrawUseCustom = true;
        item.ProcessConfig.GlobalSettings.DcrawCustom = "-b 1.0 -o 1 -h ";
        TestClip.Run(item, () => item.ConvertDngToTiff());
        using (Image image = Image.FromFile(tiff))
        {
            // Custom options replace the defaults. Their -h (dcraw half size) gives half width
            // although ProxyFullSize is still set.
            Assert.Equal(TestClip.Width / 2, image.Width);
        }
    }

    [Fact]
    public void ProxyVideoFromTheProxyTiffsCleansUpAfterSuccess()
    {
        ProcessItem item = Extracted(new GlobalSettings { DeleteDng = true, DeleteProxyTiff = true });
        TestClip.Run(item, () => item.ConvertDngToTiff());
        ProcessItemStatusEventArgs finished = TestClip.Run(item, () => item.MakeVideoFromTiff(ProcessItem.ProcessTypeEnum.MakeProxyFromTiff)).Last();
        Assert.True(finished.Success, finished.Log);
        Assert.True(File.Exists(item.GetVideoFileNameWithoutExtension() + ".proxy.mp4"));
        Assert.Empty(Names(item.GetDngFolder(), "*.dng"));
        // DeleteDng and DeleteProxyTiff take effect after the proxy video succeeds: the DNGs go
        // and the proxy TIFF folder is removed.
        Assert.False(Directory.Exists(item.GetProxyTiffFolder()));
    }

    /// <summary>A clip item whose video sequence folder "tiff" holds its five frames.</summary>
    static ProcessItem WithVideoTiffs(GlobalSettings globalSettings, int fpsx1000 = 25000)
    {
        string clip = Path.Combine(TestClip.NewFolder(), "A001.RAW");
        // fpsx1000 is passed on to the clip. 25000 is the default, and a caller passes 23976 to
        // get ffmpeg's "23.98 fps".
        TestClip.Make(clip, 5, fpsx1000);
        ProcessItem item = TestClip.Item(clip, globalSettings);
        TestClip.Run(item, item.ExtractDngFromRaw);
        TestClip.Run(item, () => item.ConvertDngToTiff());
        // The video step looks for its sequence in the video TIFF folder, so the proxy TIFFs are
        // moved there.
        Directory.Move(item.GetProxyTiffFolder(), item.GetVideoTiffFolder());
        return item;
    }

    static string MakeVideo(ProcessItem item, bool success = true)
    {
        // The finishing report's Log is returned and, on a mismatch, shown as the assertion
        // message.
        ProcessItemStatusEventArgs finished = TestClip.Run(item, () => item.MakeVideoFromTiff(ProcessItem.ProcessTypeEnum.MakeVideoFromTiff)).Last();
        Assert.True(success == finished.Success, finished.Log);
        return finished.Log;
    }

    static string Probe(string video)
    {
        Assert.True(File.Exists(video), video);
        // ffmpeg given only an input prints that input's stream description, which the tests
        // search for the codec and frame rate.
        return new CommandTool(CommandTool.CommandToolTypeEnum.FFmpeg).RunCommand("-i \"" + video + "\"");
    }

    [Fact]
    public void VideoPresetsEncodeTheSequence()
    {
        ProcessItem item = WithVideoTiffs(new GlobalSettings());
        string name = item.GetVideoFileNameWithoutExtension();
        // Each entry holds the VideoType key, the output's extension and the codec name ffmpeg
        // reports. Each run writes a new video from the same sequence.
        foreach (string[] preset in new[] { new[] { "mp4", ".mp4", "h264" }, new[] { "dnxhdmov", ".mov", "dnxhd" }, new[] { "xdcammxf", ".mxf", "mpeg2video (4:2:2)" }, new[] { "proresmov", ".mov", "prores" } })
        {
            item.ProcessConfig.GlobalSettings.VideoType = preset[0];
            MakeVideo(item);
            Assert.Contains("Video: " + preset[2], Probe(name + preset[1]));
        }

        item.ProcessConfig.GlobalSettings.VideoType = "custom";
        // The item fills in the braces. The output extension, here .avi, comes from the template
        // itself.
        item.ProcessConfig.GlobalSettings.VideoTypeCustom = "-r {InputVideoFps} -i \"{InputVideoName}\" -c:v mjpeg {Parameters} \"{OutputVideoName}.avi\"";
        item.ProcessConfig.UseFFmbc = true;
        MakeVideo(item);
        Assert.Contains("Video: mjpeg", Probe(name + ".avi"));
    }

    [Fact]
    public void VideoTakesTheCameraOrTheGlobalFrameRate()
    {
        ProcessItem item = WithVideoTiffs(new GlobalSettings { FrameRate = "30" }, 23976);
        string video = item.GetVideoFileNameWithoutExtension() + ".mp4";
        MakeVideo(item);
        // Without UseCameraFps, the global FrameRate of 30 wins over the camera's 23.976.
        Assert.Contains("30 fps", Probe(video));
        try
        {
            Settings.Default.UseCameraFps = true;
            MakeVideo(item);
            Assert.Contains("23.98 fps", Probe(video));
        }
        finally
        {
            // The setting is shared by every test, so it is restored even when an assertion fails.
            Settings.Default.UseCameraFps = false;
        }
    }

    [Fact]
    public void VideoKeepsOrMovesTheSequenceAndReportsMissingFrames()
    {
        ProcessItem item = WithVideoTiffs(new GlobalSettings { MoveVideoImageSeq = true });
        string name = item.GetVideoFileNameWithoutExtension();
        MakeVideo(item);
        // With MoveVideoImageSeq the sequence folder moves beside the video as <name>.tiff. A
        // second run therefore finds no sequence.
        Assert.Equal(5, Names(name + ".tiff", "*.tiff").Length);
        Assert.Equal("No video sequence folder found", MakeVideo(item, false));

        Directory.Move(name + ".tiff", item.GetVideoTiffFolder());
        item.ProcessConfig.GlobalSettings.KeepVideo = true;
        // With KeepVideo, an existing video turns the run into a failure reporting "already
        // exists".
        Assert.Contains("already exists", MakeVideo(item, false));

        // Without the tiff folder, the jpg folder holds the sequence.
        foreach (string tiff in Directory.GetFiles(item.GetVideoTiffFolder()))
        {
            using (Image image = Image.FromFile(tiff))
            {
                image.Save(Path.Combine(item.GetVideoJpgFolder(true), Path.GetFileNameWithoutExtension(tiff) + ".jpg"), System.Drawing.Imaging.ImageFormat.Jpeg);
            }
            File.Delete(tiff);
        }
        Directory.Delete(item.GetVideoTiffFolder());
        item.ProcessConfig.GlobalSettings.KeepVideo = false;
        MakeVideo(item);
        // The JPEG sequence is moved beside the video in the same way.
        Assert.Equal(5, Names(name + ".jpg", "*.jpg").Length);

        Directory.CreateDirectory(item.GetVideoTiffFolder());
        // An empty sequence folder fails with its own message.
        Assert.Equal("No video sequence files found", MakeVideo(item, false));
    }

    [Fact]
    public void CineformVideoFromTheClipMovesTheClipOnSuccess()
    {
        string rawTarget = TestClip.NewFolder("raw");
        ProcessItem item = Extracted(new GlobalSettings { CustomRawTarget = rawTarget }, false);
        string video = item.GetVideoFileNameWithoutExtension() + ".proxy.avi";
        // Cineform works from the clip itself, with no extraction, and writes a .proxy.avi.
        Assert.True(TestClip.Run(item, item.CineformRaw2Video).Last().Success);
        Assert.Contains("Video: cfhd", Probe(video));
        // After success the clip is moved to the raw target.
        Assert.True(File.Exists(Path.Combine(rawTarget, "A001.RAW")));
    }

    [Fact]
    public void AbortStopsExtractionConversionAndVideo()
    {
        ProcessItem item = Extracted(null, false, 3000);
        // The abort is requested before the step runs, and extraction must still end with "Aborted
        // by user".
        item.AbortProcess();
        List<ProcessItemStatusEventArgs> reports = TestClip.Run(item, item.ExtractDngFromRaw);
        Assert.Equal("Aborted by user", reports.Last().Log);
        System.Threading.Thread.Sleep(1000);
        // The pause lets a tool that kept running write more frames. Fewer than 3000 shows that it
        // stopped.
        Assert.True(Names(item.GetDngFolder(), "*.dng").Length < 3000);

        item = Extracted(new GlobalSettings { DcrawInstances = 1 }, true, 30);
        // Every status report calls for an abort, so with one dcraw instance the conversion stops
        // after few frames.
        item.OnProcessItemStatus += (sender, e) => item.AbortProcess();
        reports = TestClip.Run(item, () => item.ConvertDngToTiff());
        Assert.Equal("Aborted by user", reports.Last().Log);
        Assert.True(Names(item.GetProxyTiffFolder(), "*.tiff").Length < 30);

        item = WithVideoTiffs(new GlobalSettings());
        item.AbortProcess();
        Assert.Equal("Aborted by user", MakeVideo(item, false));
    }

    [Fact]
    public void FolderLayoutFollowsTheCustomTargets()
    {
        string folder = TestClip.NewFolder();
        string clip = Path.Combine(folder, "A001.RAW");
        ProcessItem item = new ProcessItem(clip, null, false, new ProcessSettings { GlobalSettings = new GlobalSettings() });
        string dng = folder + S + "A001-dng";
        // By default everything nests in A001-dng beside the clip, and the video's base name is
        // the clip's name without extension.
        Assert.Equal(new[] { dng, dng + S + "thumb", dng + S + "proxytiff", dng + S + "proxyjpg", dng + S + "tiff", dng + S + "jpg", folder + S + "A001" },
            new[] { item.GetDngFolder(), item.GetThumbFolder(), item.GetProxyTiffFolder(), item.GetProxyJpgFolder(), item.GetVideoTiffFolder(), item.GetVideoJpgFolder(), item.GetVideoFileNameWithoutExtension() });
        // With no wav beside the clip, the dummy1s.wav from Tools is used.
        Assert.Equal(Path.Combine(Application.StartupPath, "Tools", "dummy1s.wav"), item.GetWavFileName());
        File.WriteAllText(Path.Combine(folder, "A001.wav"), "wav");
        Assert.Equal(Path.Combine(folder, "A001.wav"), item.GetWavFileName());
        item.ProcessConfig.GlobalSettings.DisableDngSubfolder = true;
        // DisableDngSubfolder puts the DNGs in the clip's own folder.
        Assert.Equal(folder, item.GetDngFolder());

        string t = S + "t" + S;
        GlobalSettings custom = new GlobalSettings { CustomDngTarget = t + "dng", CustomProxyTiffTarget = t + "proxy", CustomVideoTiffTarget = t + "seq", CustomVideoProxyFileTarget = t + "video" };
        item = new ProcessItem(clip, null, false, new ProcessSettings { GlobalSettings = custom });
        string day = S + "Day1" + S;
        // Custom targets each gain a subfolder named after the clip's folder (Day1). The proxy and
        // sequence folders become A001.proxytiff and the like there, not subfolders of the DNG
        // folder.
        Assert.Equal(new[] { t + "dng" + day + "A001-dng", t + "proxy" + day + "A001.proxytiff", t + "proxy" + day + "A001.proxyjpg", t + "seq" + day + "A001.tiff", t + "seq" + day + "A001.jpg", t + "video" + day + "A001" },
            new[] { item.GetDngFolder(), item.GetProxyTiffFolder(), item.GetProxyJpgFolder(), item.GetVideoTiffFolder(), item.GetVideoJpgFolder(), item.GetVideoFileNameWithoutExtension() });
        custom.DisableDngSubfolder = true;
        // Without the subfolder, the DNGs go straight into the target's Day1 folder.
        Assert.Equal(t + "dng" + S + "Day1", item.GetDngFolder());

        // A folder item is its own DNG folder, custom target or not.
        Assert.Equal(folder, TestClip.Item(folder, custom).GetDngFolder());
    }
}
