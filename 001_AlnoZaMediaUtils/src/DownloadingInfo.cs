using System;
using System.Collections.Generic;

namespace AlnoZa.MediaUtils
{
    /// <summary>
    /// a class BasicInfo fits all classes that can describe the type, the author, the name and anything else of the any media
    /// </summary>
    public class BasicInfo
    {
        /// <summary>
        /// Tag fields shared by downloaded media; TagGenre is a number, TagYear a string.
        /// </summary>
        public long TagTrack { get; set; }
        public long TagGenre { get; set; }
        public string TagYear { get; set; }
        public string TagTitle { get; set; }
        public string TagArtist { get; set; }
        public string TagAlbum { get; set; }
        public string TagComment { get; set; }
        public bool TagArtWork { get; set; }

        /// <summary>
        /// the constructor sets the basic info, that will be used later
        /// </summary>
        public BasicInfo()
        {
            TagTrack = 1;
            // Defaults to the current year at the moment the object is built.
            TagYear = DateTime.Now.Year.ToString();
            TagComment = "www.media-tools.example";
            TagArtWork = true;
        }
    }

    /// <summary>
    /// a class DownloadingInfo fits class, that can answer the question what information should be shown in the uploading dialog
    /// </summary>
    public class DownloadingInfo : BasicInfo
    {
        /// <summary>
        /// One entry describes either a single item or a playlist, whose items are kept in childs.
        /// </summary>
        public bool IsPlaylist { get; set; }
        public bool IsVideoFromPlaylist { get; set; }
        public bool IsChecked { get; set; }
        public int VideosCount { get; set; }
        public int DownloadingIndex { get; set; }
        public string URL { get; set; }
        public string Title { get; set; }
        public string ParentPlaylistTitle { get; set; }
        public double Duration { get; set; }
        /// <summary>
        /// an instance, that keeps the general information on the names of downloaded file
        /// </summary>
        private List<DownloadedFileInfo> DownloadedFiles { get; set; }
        /// <summary>
        /// Always set to a non-null list by the constructor, so the loops below need no null check.
        /// </summary>
        public List<DownloadingInfo> childs { get; set; }

        /// <summary>
        /// this method clears the information if the user wants to change the preset and destination folder beforehand downloading is finished
        /// </summary>
        public void clearDownloadedFilesInformation()
        {
            // Clears only this entry and its direct children; deeper nested children keep their
            // file records.
            DownloadedFiles.Clear();
            
            foreach (DownloadingInfo item in childs)
            {
                item.DownloadedFiles.Clear();
            }
        }

        /// <summary>
        /// the methods adds the file's information
        /// </summary>
        /// <param name="fileName">is the real name of the converted file</param>
        /// <param name="presetIndex">the identificator of preset, mentioning which file the name is</param>
        public void addDownloadedFileInfo(string fileName, int presetIndex)
        {
            // At most one record is kept per preset index: a second call for the same preset
            // overwrites the file name.
            foreach (DownloadedFileInfo fileInfo in DownloadedFiles)
            {
                if (presetIndex == fileInfo.PresetIndex)
                {
                    fileInfo.DownloadedFile = fileName;
                    return;
                }
            }

            DownloadedFiles.Add(new DownloadedFileInfo(fileName, presetIndex));
        }

        /// <summary>
        /// method, that finds the real file name in the list of converted files
        /// </summary>
        /// <param name="presetIndex">the identificator of preset, mentioning which file the name is</param>
        /// <returns>the real name of downloaded file</returns>
        public String getDownloadedFileName(int presetIndex)
        {
            foreach (DownloadedFileInfo fileInfo in DownloadedFiles)
            {
                if (presetIndex == fileInfo.PresetIndex)
                {
                    return fileInfo.DownloadedFile;
                }
            }

            // An empty string, not null, means nothing was recorded for that preset.
            return String.Empty;
        }

        /// <summary>
        /// class, that is fit to the class that keeps the information on the name of the only file
        /// </summary>
        public class DownloadedFileInfo
        {
            /// <summary>
            /// the filename of downloaded file
            /// </summary>
            public String DownloadedFile { get; set; }
            /// <summary>
            /// the identificator of preset, mentioning which file the name is
            /// </summary>
            public int PresetIndex { get; set; }

            /// <summary>
            /// the constructor sets the information on the name and the preset's index, that the file was converted in
            /// </summary>
            /// <param name="fileName">the real name of the downloaded file</param>
            /// <param name="presetIndex">the index of the preset the file was converted in</param>
            public DownloadedFileInfo(String fileName, int presetIndex)
            {
                DownloadedFile = fileName;
                PresetIndex = presetIndex;
            }
        }

        /// <summary>
        /// an instance, containing the video cover, when the downloading is finished
        /// </summary>
        public System.Drawing.Image VideoCover { get; set; }
        /// <summary>
        /// an instance, containing the audio cover, when the downloading is finished
        /// </summary>
        public System.Drawing.Image AudioCover { get; set; }

        /// <summary>
        /// the constructor initializes all instances it contains
        /// </summary>
        public DownloadingInfo()
        {
            DownloadedFiles = new List<DownloadedFileInfo>();
            childs = new List<DownloadingInfo>();
        }
    }
}
