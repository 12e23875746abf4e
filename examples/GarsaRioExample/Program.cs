/*
 * Needs exactly three arguments. Inside one engine it sets the licence and prints it, describes
 * drive 0 and its medium, and builds the layout by adding the folder under the image root. It then
 * saves the layout as an image file and writes it to that drive, printing each result, and finally
 * prints the disc's session count and used blocks. The using block disposes the engine when Main
 * leaves it.
 */
using System;
using SelviTor.GarsaRio;

/// <summary>
/// Makes a data image of a folder, saves it and writes it to the stand-in drive.
/// Usage: GarsaRioExample.exe licenceCode folder imagePath
/// </summary>
class Program
{
    static int Main(string[] args)
    {
        // Any other count prints the usage and exits with code 2 before an engine is created.
        if (args.Length != 3)
        {
            Console.WriteLine("usage: GarsaRioExample.exe licenceCode folder imagePath");
            return 2;
        }

        using (DVDEngine engine = new DVDEngine())
        {
            engine.LicenseCode = args[0];
            Console.WriteLine("Licence: " + engine.LicenseCode);

            IDevice device = engine.GetDevice(0);
            Console.WriteLine("Drive {0}: {1} {2}, media {3}", device.GetDriveLetter(), device.GetVendor(), device.GetModel(), device.GetDiscInfo().GetMediaType());

            IDataImage image = engine.CreateDataImage();
            // The handler is set before AddFolder runs, so the items that AddFolder adds can be
            // printed.
            image.FileLayout_OnItemAddedEvent = (sender, e) => Console.WriteLine("Added " + e.dataItem.GetImagePath());
            image.GetFileLayout().AddFolder(args[1], "\\");

            Console.WriteLine("Saved {0}: {1}", args[2], image.SaveImageFile(args[2]));

            image.OnWriteStatusEvent = (sender, e) => Console.WriteLine("Write {0} {1}%", e.status.GetWriteStatusCode(), e.status.GetImageProgress());
            Console.WriteLine("Written: " + image.WriteDisc(device));

            Console.WriteLine("Sessions {0}, used blocks {1}", device.GetDiscInfo().GetSessionCount(), device.GetUsedSpaceBlocks(true));
            ((IDisposable)image).Dispose();
        }
        return 0;
    }
}
