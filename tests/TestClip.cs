using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using RAWanizer;
using RAWanizer.Properties;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Makes RAW clips (../shared/FORMATS.md) whose frames show a bright left half and a dark right
/// half, brighter the higher the frame number, and runs the steps of a process item.
/// </summary>
static class TestClip
{
    public const int Width = 32, Height = 32, FrameSize = Width * Height * 14 / 8;

    public static string NewFolder(string name = "Day1")
    {
        string folder = Path.Combine(Path.GetTempPath(), "rawtest-" + Guid.NewGuid().ToString("N"), name);
        Directory.CreateDirectory(folder);
        return folder;
    }

    /// <summary>Writes the clip, split into parts of partSize bytes when given, and returns its bytes.</summary>
    public static byte[] Make(string rawPath, int frames, int fpsx1000 = 25000, int partSize = 0)
    {
        MemoryStream clip = new MemoryStream();
        for (int f = 0; f < frames; f++)
        {
            byte[] frame = new byte[FrameSize];
            long bit = 0;
            for (int i = 0; i < Width * Height; i++)
            {
                int v = i % Width < Width / 2 ? 12000 : 2100 + 300 * f;
                for (int b = 13; b >= 0; b--, bit++)
                {
                    if (((v >> b) & 1) != 0)
                    {
                        frame[bit >> 3] |= (byte)(0x80 >> (int)(bit & 7));
                    }
                }
            }
            for (int k = 0; k < frame.Length; k += 2)
            {
                byte t = frame[k];
                frame[k] = frame[k + 1];
                frame[k + 1] = t;
            }
            clip.Write(frame, 0, frame.Length);
        }

        BinaryWriter w = new BinaryWriter(clip);
        w.Write(new[] { 'R', 'A', 'W', 'M' });
        w.Write((short)Width);
        w.Write((short)Height);
        int[] rest = { FrameSize, frames, 1, fpsx1000, 0, 0, 1, 0, Height, Width, Width * 14 / 8, FrameSize, 14, 2048, 15000,
            0, 0, Width, Height, 0, 0, Height, Width, 0, 1, 0x02010100, 21,
            6722, 10000, -635, 10000, -963, 10000, -4287, 10000, 12460, 10000, 2028, 10000, -908, 10000, 2162, 10000, 5668, 10000, 1100 };
        foreach (int v in rest)
        {
            w.Write(v);
        }

        byte[] data = clip.ToArray();
        int first = partSize == 0 ? data.Length : partSize;
        File.WriteAllBytes(rawPath, Sub(data, 0, first));
        for (int i = 0; first + i * partSize < data.Length; i++)
        {
            File.WriteAllBytes(Path.ChangeExtension(rawPath, ".R" + i.ToString("00")), Sub(data, first + i * partSize, partSize));
        }
        return data;
    }

    static byte[] Sub(byte[] data, int start, int count)
    {
        byte[] part = new byte[Math.Min(count, data.Length - start)];
        Array.Copy(data, start, part, 0, part.Length);
        return part;
    }

    /// <summary>An item as the main program makes it, with the CineForm tool under Tools/.</summary>
    public static ProcessItem Item(string path, GlobalSettings globalSettings = null)
    {
        Settings.Default.CineformPath = Path.Combine(Application.StartupPath, "Tools");
        ProcessSettings settings = new ProcessSettings { GlobalSettings = globalSettings ?? new GlobalSettings() };
        return Directory.Exists(path) ? new ProcessItem(new DirectoryInfo(path), null, settings) : new ProcessItem(new FileInfo(path), null, settings);
    }

    /// <summary>Runs a step and returns its reports, up to the finished one.</summary>
    public static List<ProcessItemStatusEventArgs> Run(ProcessItem item, Action step)
    {
        List<ProcessItemStatusEventArgs> reports = new List<ProcessItemStatusEventArgs>();
        ManualResetEvent finished = new ManualResetEvent(false);
        ProcessItem.ProcessItemStatusHandler handler = (sender, e) =>
        {
            lock (reports)
            {
                reports.Add(e);
            }
            if (e.IsFinished || !e.Success)
            {
                finished.Set();
            }
        };
        item.OnProcessItemStatus += handler;
        step();
        Assert.True(finished.WaitOne(120000), "no finished report");
        item.OnProcessItemStatus -= handler;
        lock (reports)
        {
            return new List<ProcessItemStatusEventArgs>(reports);
        }
    }

    /// <summary>Develops a DNG as the dialog's preview does.</summary>
    public static Bitmap Develop(string dngFile)
    {
        return new Bitmap(new CommandTool(CommandTool.CommandToolTypeEnum.DcrawStdOut).RunCommandStream("-c -T \"" + dngFile + "\"", 100000));
    }

    /// <summary>The picture of the clip: its left half brighter than its right half.</summary>
    public static void AssertPicture(Image image)
    {
        Bitmap bitmap = new Bitmap(image);
        int y = bitmap.Height / 2;
        Assert.True(bitmap.GetPixel(1, y).G > bitmap.GetPixel(bitmap.Width - 2, y).G + 100, "left half not brighter");
    }
}
