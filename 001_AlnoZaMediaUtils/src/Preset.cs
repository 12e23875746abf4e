/*
 * Describes one conversion preset and loads a list of them from an XML profile file. A preset
 * holds frame size, frame rate, video bitrate and format, audio bitrate, frequency, channel count
 * and format, plus a name and description. LoadPresets creates a preset for each
 * ProfileSet/Profile element through the parameterless constructor. It then overwrites only the
 * fields whose child elements exist, so any missing element leaves 0 or an empty string. The
 * properties pass straight through to their private fields with no checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml;

namespace AlnoZa.MediaUtils
{
    public class Preset
    {
        private int m_Width = 0;
        private int m_Height = 0;
        private int m_Bitrate = 0;
        private double m_Fps = 0;

        private int m_Audiobitrate = 0;
        private int m_Audiofrequency = 0;
        private int m_Audiochannels = 0;
        private int m_Audioformat = 0;    // no audio

        private int m_Videoformat = 0;

        private string m_Description = "";
        private string m_Name = "";

        /// <summary>
        /// Parameter order is width, height, fps, bitrate, unlike the field order; fps is taken as
        /// int, so a fractional rate such as 29.97 has to be set through Fps afterwards.
        /// </summary>
        public Preset(int width, int height, int fps, int bitrate, int audiobitrate, int audiofrequency, int audiochannels, int audioformat, int videoformat, string description, string name)
        {
            m_Width = width;
            m_Height = height;
            m_Fps = fps;
            m_Bitrate = bitrate;

            m_Audiobitrate = audiobitrate;
            m_Audiofrequency = audiofrequency;
            m_Audiochannels = audiochannels;
            m_Audioformat = audioformat;

            m_Videoformat = videoformat;

            m_Description = description;
            m_Name = name;
        }

        /// <summary>
        /// Gives the same zero and empty defaults as the field initialisers; LoadPresets starts
        /// every preset from this state.
        /// </summary>
        public Preset()
        {
            m_Width = 0;
            m_Height = 0;
            m_Fps = 0;
            m_Bitrate = 0;

            m_Audiobitrate = 0;
            m_Audiofrequency = 0;
            m_Audiochannels = 0;
            m_Audioformat = 0;    // no audio

            m_Videoformat = 0;

            m_Description = "";
            m_Name = "";
        }

        /// <summary>
        /// Video Frame Width
        /// </summary>
        public int Width
        {
            get { return m_Width; }
            set { m_Width = value; }
        }

        /// <summary>
        /// Video Frame Height
        /// </summary>
        public int Height
        {
            set { m_Height = value; }
            get { return m_Height; }
        }

        /// <summary>
        /// Video Bitrate
        /// </summary>
        public int Bitrate
        {
            set { m_Bitrate = value; }
            get { return m_Bitrate; }
        }

        /// <summary>
        /// Video Framerate
        /// </summary>
        public double Fps
        {
            // A double, unlike every other numeric setting, so fractional frame rates fit.
            set { m_Fps = value; }
            get { return m_Fps; }
        }

        /// <summary>
        /// Audio Bitrate
        /// </summary>
        public int Audiobitrate
        {
            set { m_Audiobitrate = value; }
            get { return m_Audiobitrate; }
        }

        /// <summary>
        /// Audio Frequency
        /// </summary>
        public int Audiofrequency
        {
            set { m_Audiofrequency = value; }
            get { return m_Audiofrequency; }
        }

        /// <summary>
        /// Audio Channels
        /// </summary>
        public int Audiochannels
        {
            set { m_Audiochannels = value; }
            get { return m_Audiochannels; }
        }

        /// <summary>
        /// Audio Format
        /// </summary>
        public int Audioformat
        {
            set { m_Audioformat = value; }
            get { return m_Audioformat; }
        }

        /// <summary>
        /// Video Format
        /// </summary>
        public int Videoformat
        {
            set { m_Videoformat = value; }
            get { return m_Videoformat; }
        }

        /// <summary>
        /// Description
        /// </summary>
        public string Description
        {
            set { m_Description = value; }
            get { return m_Description; }
        }

        /// <summary>
        /// Name
        /// </summary>
        public string Name
        {
            set { m_Name = value; }
            get { return m_Name; }
        }

        /// <summary>
        /// Returns all available presets from the given profiles file
        /// </summary>
        /// <returns>a few Preset's</returns>
        public static List<Preset> LoadPresets(string path)
        {
            XmlDocument doc = new XmlDocument();

            // Only an IOException, such as a missing file or folder, turns into null; malformed
            // XML raises XmlException, which leaves this method.
            try
            {
                doc.Load(path);
            }
            catch (IOException)
            {
                return null;
            }

            // The root must be named ProfileSet; any other root gives zero nodes and so an empty
            // list rather than null.
            XmlNodeList nodes = doc.SelectNodes("ProfileSet/Profile");

            List<Preset> presets = new List<Preset>();

            XmlNode elm;

            for (int i = 0; i < nodes.Count; i++)
            {
                XmlNode node = nodes[i];

                Preset cur = new Preset();
                elm = node.SelectSingleNode("Name");
                if (elm != null)
                    cur.Name = elm.InnerText;

                elm = node.SelectSingleNode("Description");
                if (elm != null)
                    cur.Description = elm.InnerText;

                elm = node.SelectSingleNode("VideoBitrate");
                // Int32.Parse throws on empty or non-numeric text, and that exception aborts the
                // whole load, not just this preset.
                if (elm != null)
                    cur.Bitrate = Int32.Parse(elm.InnerText);

                elm = node.SelectSingleNode("AudioBitrate");
                // Like every other element, AudioBitrate is stored as Audiobitrate and the
                // AudioFormat element below as Audioformat.
                if (elm != null)
                    cur.Audiobitrate = Int32.Parse(elm.InnerText);

                elm = node.SelectSingleNode("AudioFrequency");
                if (elm != null)
                    cur.Audiofrequency = Int32.Parse(elm.InnerText);

                elm = node.SelectSingleNode("AudioChannels");
                if (elm != null)
                    cur.Audiochannels = Int32.Parse(elm.InnerText);

                // Parsing with the invariant culture keeps 29.97 from being misread under a
                // culture whose decimal separator is a comma.
                elm = node.SelectSingleNode("FrameRate");
                // The frame rate may be fractional, such as 29.97, written with a point.
                if (elm != null)
                    cur.Fps = Double.Parse(elm.InnerText, System.Globalization.CultureInfo.InvariantCulture);

                elm = node.SelectSingleNode("FrameWidth");
                if (elm != null)
                    cur.Width = Int32.Parse(elm.InnerText);

                elm = node.SelectSingleNode("FrameHeight");
                if (elm != null)
                    cur.Height = Int32.Parse(elm.InnerText);

                elm = node.SelectSingleNode("AudioFormat");
                if (elm != null)
                    cur.Audioformat = Int32.Parse(elm.InnerText);

                // The element read here is VideoType, not VideoFormat.
                elm = node.SelectSingleNode("VideoType");
                if (elm != null)
                    cur.Videoformat = Int32.Parse(elm.InnerText);


                // A Profile with no known child elements still adds a preset, with all zeros and
                // an empty name.
                presets.Add(cur);
            }

            // Presets keep the document order of their Profile elements.
            return presets;
        }
    }
}
