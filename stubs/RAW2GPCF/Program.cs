// Stand-in for the CineForm tool RAW2GPCF, not the real tool: has ffmpeg encode the frames of a
// RAW clip as a CineForm (cfhd) video. Usage: RAW2GPCF "<clip>" "<output file>"
using System;
using System.Diagnostics;
using System.IO;

static class Program
{
    static int Main(string[] args)
    {
        RawClip clip = new RawClip(args[0]);
        Console.WriteLine("frames {0}", clip.FrameCount);

        // The frames go to ffmpeg as 16-bit Bayer samples, scaled from black to white level.
        string bayer = "bayer_" + string.Concat(Array.ConvertAll(clip.CfaPattern, c => "rgb"[c]));
        string rate = clip.FpsX1000 == 0 ? "" : "-framerate " + clip.FpsX1000 + "/1000 ";
        ProcessStartInfo info = new ProcessStartInfo("ffmpeg", string.Format(
            "-y -f rawvideo -pix_fmt {0}16le -video_size {1}x{2} {3}-i - -c:v cfhd \"{4}\"", bayer, clip.Width, clip.Height, rate, args[1]));
        info.UseShellExecute = false;
        info.RedirectStandardInput = true;
        using (Process ffmpeg = Process.Start(info))
        {
            BinaryWriter input = new BinaryWriter(ffmpeg.StandardInput.BaseStream);
            for (int i = 0; i < clip.FrameCount; i++)
            {
                byte[] frame = clip.ReadFrame(i);
                for (long bit = 0; bit < (long)clip.Width * clip.Height * 14; bit += 14)
                {
                    int b = (int)(bit >> 3);
                    int word = (frame[b] << 16) | (frame[b + 1] << 8) | (b + 2 < frame.Length ? frame[b + 2] : 0);
                    int sample = ((word >> (10 - (int)(bit & 7))) & 0x3FFF) - clip.BlackLevel;
                    input.Write((ushort)Math.Max(0, Math.Min(65535, (long)sample * 65535 / (clip.WhiteLevel - clip.BlackLevel))));
                }
                Console.WriteLine("export {0} of {1}", i + 1, clip.FrameCount);
            }
            input.Close();
            ffmpeg.WaitForExit();
            return ffmpeg.ExitCode;
        }
    }
}
