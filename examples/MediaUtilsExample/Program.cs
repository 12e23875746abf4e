/*
 * Needs an output folder and a media file. It prints each preset loaded from profiles.xml in the
 * program's base directory, the result of checking the output folder, and the result of opening
 * the media file with a new converter along with the duration the converter then reports. Last, it
 * looks up the media type of the disc in drive 0 and prints the name, capacity and family found
 * for it. The exit code is 2 on a wrong argument count and 0 otherwise.
 */
using System;
using System.IO;
using AlnoZa.MediaUtils;
using AlnoZa.VideoFileToIPOD;
using SelviTor.GarsaRio;

/// <summary>
/// Loads the presets shipped beside the program, checks an output folder, opens a media file with
/// the converter and names the disc in the stand-in drive.
/// Usage: MediaUtilsExample.exe outputFolder mediaFile
/// </summary>
class Program
{
    static int Main(string[] args)
    {
        if (args.Length != 2)
        {
            Console.WriteLine("usage: MediaUtilsExample.exe outputFolder mediaFile");
            return 2;
        }

        // The path is built from the program's base directory, not the working directory, so the
        // file is found wherever the program is started from.
        foreach (Preset preset in Preset.LoadPresets(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "profiles.xml")))
        {
            Console.WriteLine("Preset {0} ({1}): {2}x{3} at {4} fps, {5} kbit/s; audio format {6}, {7} kbit/s, {8} Hz, {9} channels; video format {10}",
                preset.Name, preset.Description, preset.Width, preset.Height, preset.Fps, preset.Bitrate,
                preset.Audioformat, preset.Audiobitrate, preset.Audiofrequency, preset.Audiochannels, preset.Videoformat);
        }

        Console.WriteLine("Output folder {0}: {1}", args[0], MediaFunctions.CheckOutputFolder(args[0]));

        CVideoConverterClass converter = new CVideoConverterClass();
        // C# evaluates arguments from left to right, so OpenFileWithConverter has run on the
        // converter before converter.Duration is read for the same line.
        Console.WriteLine("Opened {0}: {1}, duration {2} s", args[1], MediaFunctions.OpenFileWithConverter(args[1], converter, true), converter.Duration);

        using (DVDEngine engine = new DVDEngine())
        {
            IDiscInfo.eMediaType type = engine.GetDevice(0).GetDiscInfo().GetMediaType();
            // The raw media type from the drive is turned into the name, capacity and family that
            // are printed beside it.
            BurnerTypes.DiscInfo disc = BurnerTypes.GetDiscTypeInfo(type);
            Console.WriteLine("Disc in the drive: {0} ({1}), {2} bytes, family {3}", disc.Name, type, disc.Capacity, disc.TypeIndex);
        }
        return 0;
    }
}
