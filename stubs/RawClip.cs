// Stand-in code shared by raw2dng.exe and RAW2GPCF.exe, not the real tools: reads a RAW clip,
// its frames and the 192-byte footer after them (../shared/FORMATS.md).
using System;
using System.IO;
using System.Text;

/// <summary>
/// Reads the footer fields and frames of a RAW clip, opening the file again for each read. Both
/// stub tools share it, so it proves nothing about how the real tools read clips.
/// </summary>
class RawClip
{
    public readonly int Width, Height, FrameSize, FrameCount, FpsX1000, BlackLevel, WhiteLevel, Illuminant;
    public readonly byte[] CfaPattern = new byte[4];
    public readonly int[] ColorMatrix = new int[18];
    readonly string path;

    public RawClip(string path)
    {
        this.path = path;
        byte[] footer = Read(-192, 192, SeekOrigin.End);
        if (Encoding.ASCII.GetString(footer, 0, 4) != "RAWM")
        {
            throw new InvalidDataException("No RAW footer in " + path);
        }
        Width = BitConverter.ToInt16(footer, 4);
        Height = BitConverter.ToInt16(footer, 6);
        FrameSize = BitConverter.ToInt32(footer, 8);
        FrameCount = BitConverter.ToInt32(footer, 12);
        FpsX1000 = BitConverter.ToInt32(footer, 20);
        BlackLevel = BitConverter.ToInt32(footer, 60);
        WhiteLevel = BitConverter.ToInt32(footer, 64);
        Array.Copy(footer, 108, CfaPattern, 0, 4);
        Illuminant = BitConverter.ToInt32(footer, 112);
        for (int i = 0; i < 18; i++)
        {
            ColorMatrix[i] = BitConverter.ToInt32(footer, 116 + 4 * i);
        }
    }

    /// <summary>Frame i as a big-endian, MSB-first 14-bit stream: the bytes of each 16-bit word swapped.</summary>
    public byte[] ReadFrame(int i)
    {
        byte[] data = Read((long)i * FrameSize, FrameSize, SeekOrigin.Begin);
        for (int k = 0; k + 1 < data.Length; k += 2)
        {
            byte b = data[k];
            data[k] = data[k + 1];
            data[k + 1] = b;
        }
        return data;
    }

    byte[] Read(long offset, int count, SeekOrigin origin)
    {
        byte[] data = new byte[count];
        using (FileStream fs = File.OpenRead(path))
        {
            fs.Seek(offset, origin);
            int done = 0, n;
            while (done < count && (n = fs.Read(data, done, count - done)) > 0)
            {
                done += n;
            }
        }
        return data;
    }
}
