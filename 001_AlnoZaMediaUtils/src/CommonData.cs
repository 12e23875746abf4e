namespace AlnoZa.DialogForms
{
    /// <summary>
    /// Texts of the message boxes shown by the media functions; Error and Information are the
    /// box captions.
    /// </summary>
    public static class CommonData
    {
        public const string Error = "Error";
        public const string Information = "Information";

        public const string OutputPathEmpty = "The output folder is not set. Please choose an output folder.";
        public const string UnableCreateOnCD = "The output folder cannot be on a CD or DVD drive. Please choose another folder.";
        /// <summary>
        /// Shown below the path of the folder that could not be created.
        /// </summary>
        public const string OutputFolderNotExist = "The output folder does not exist and cannot be created. Please choose another folder.";

        /// <summary>
        /// Shown below the name of the refused file.
        /// </summary>
        public const string FileFormatNotSupported = "This file format is not supported.";
        /// <summary>
        /// Shown below the name of the file that opened without a play time.
        /// </summary>
        public const string CannotReadFile = "The file cannot be read. It may be damaged or in a format that is not supported.";
        public const string ReinstallProgramm = "The video converter failed to open the file. Please reinstall the program.";
    }
}
