// A stand-in for the video converter engine, which is not rebuilt here. It has only what the
// callers use: Open reads the play time of a media file with TagLibSharp and Duration gives it in
// seconds. A file that TagLib cannot read gives Duration 0; a missing file throws, as a failed
// converter call would.
using System.IO;

namespace AlnoZa.VideoFileToIPOD
{
    /// <summary>
    /// Opens one media file at a time and tells its play time.
    /// </summary>
    public class CVideoConverterClass
    {
        /// <summary>
        /// The play time of the last opened file in seconds; 0 when it could not be read.
        /// </summary>
        public double Duration { get; private set; }

        /// <summary>
        /// Opens the file and reads its play time.
        /// </summary>
        /// <param name="name">the path to the media file</param>
        /// <exception cref="FileNotFoundException">the file does not exist</exception>
        public void Open(string name)
        {
            Duration = 0;

            if (!File.Exists(name))
            {
                throw new FileNotFoundException("The file to open does not exist.", name);
            }

            try
            {
                using (TagLib.File file = TagLib.File.Create(name))
                {
                    if (file.Properties != null)
                    {
                        Duration = file.Properties.Duration.TotalSeconds;
                    }
                }
            }
            catch (TagLib.UnsupportedFormatException)
            {
            }
            catch (TagLib.CorruptFileException)
            {
            }
        }
    }
}
