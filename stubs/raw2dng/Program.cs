// Stand-in for raw2dng, not the real tool: writes each frame of a RAW clip as a DNG that dcraw
// develops. Usage, run in the output folder: raw2dng "<clip>" <prefix>
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

/// <summary>
/// Writes one little-endian DNG per frame, named by the prefix and a six-digit frame number counted
/// from 0. Each DNG holds a single IFD and the CFA data as one uncompressed strip, and any
/// exception is printed and gives exit code 1. As a stub, its output and messages show nothing
/// certain about the real raw2dng.
/// </summary>
static class Program
{
    const int BYTE = 1, ASCII = 2, SHORT = 3, LONG = 4, SRATIONAL = 10;

    static int Main(string[] args)
    {
        try
        {
            RawClip clip = new RawClip(args[0]);
            for (int i = 0; i < clip.FrameCount; i++)
            {
                WriteDng(clip, clip.ReadFrame(i), args[1] + i.ToString("000000") + ".dng");
                Console.WriteLine("Processing frame {0} of {1}... done", i, clip.FrameCount);
            }
            return 0;
        }
        catch (Exception ex)
        {
            Console.WriteLine("raw2dng: " + ex.Message);
            return 1;
        }
    }

    /// <summary>A little-endian DNG of one IFD: the 14-bit CFA image as one uncompressed strip.</summary>
    static void WriteDng(RawClip clip, byte[] image, string fileName)
    {
        var entries = new List<Tuple<int, int, byte[]>>
        {
            Entry(254, LONG, 0),
            Entry(256, LONG, clip.Width),
            Entry(257, LONG, clip.Height),
            Entry(258, SHORT, 14),
            Entry(259, SHORT, 1),
            Entry(262, SHORT, 32803),
            Tuple.Create(271, ASCII, Encoding.ASCII.GetBytes("RAW\0")),
            Entry(273, LONG, 0),
            Entry(277, SHORT, 1),
            Entry(278, LONG, clip.Height),
            Entry(279, LONG, image.Length),
            Entry(33421, SHORT, 2, 2),
            Tuple.Create(33422, BYTE, clip.CfaPattern),
            Tuple.Create(50706, BYTE, new byte[] { 1, 4, 0, 0 }),
            Tuple.Create(50708, ASCII, Encoding.ASCII.GetBytes("RAW clip\0")),
            Entry(50714, LONG, clip.BlackLevel),
            Entry(50717, LONG, clip.WhiteLevel),
            Entry(50721, SRATIONAL, clip.ColorMatrix),
            Entry(50778, SHORT, clip.Illuminant),
        };

        // Values of more than four bytes follow the IFD, each at an even offset, then the image.
        int dataOffset = 8 + 2 + 12 * entries.Count + 4;
        int imageOffset = dataOffset + entries.Where(e => e.Item3.Length > 4).Sum(e => (e.Item3.Length + 1) & ~1);
        entries[7] = Entry(273, LONG, imageOffset);

        using (BinaryWriter w = new BinaryWriter(File.Create(fileName)))
        {
            w.Write(Encoding.ASCII.GetBytes("II"));
            w.Write((ushort)42);
            w.Write(8);
            w.Write((ushort)entries.Count);
            foreach (var e in entries)
            {
                w.Write((ushort)e.Item1);
                w.Write((ushort)e.Item2);
                w.Write(e.Item3.Length / (e.Item2 == SHORT ? 2 : e.Item2 == LONG ? 4 : e.Item2 == SRATIONAL ? 8 : 1));
                if (e.Item3.Length > 4)
                {
                    w.Write(dataOffset);
                    dataOffset += (e.Item3.Length + 1) & ~1;
                }
                else
                {
                    w.Write(e.Item3);
                    w.Write(new byte[4 - e.Item3.Length]);
                }
            }
            w.Write(0);
            foreach (var e in entries.Where(e => e.Item3.Length > 4))
            {
                w.Write(e.Item3);
                w.Write(new byte[e.Item3.Length % 2]);
            }
            w.Write(image);
        }
    }

    static Tuple<int, int, byte[]> Entry(int tag, int type, params int[] values)
    {
        byte[] data = values.SelectMany(v => type == SHORT ? BitConverter.GetBytes((ushort)v) : BitConverter.GetBytes(v)).ToArray();
        return Tuple.Create(tag, type, data);
    }
}
