using System;
using System.Collections.Generic;
using System.IO;
using AlnoZa.DialogForms;
using AlnoZa.VideoFileToIPOD;
using AlnoZa.Utils;
using System.Windows.Forms;

namespace AlnoZa.MediaUtils
{
    public class MediaFunctions
    {
        /// <summary>
        /// this methods checkes the output directory, in order to fit the conditions and not to cause a exception during conversion
        /// </summary>
        /// <param name="path">the path to the output folder</param>
        /// <returns>false if the path doesn't fit into the conditions, and true if it passes all checks</returns>
        public static bool CheckOutputFolder(string path)
        {
            string ErrorMessage = "";

            // Only an empty string is rejected here; a null path, or one that DriveInfo can't
            // answer (a network share, a relative path), fails the check below.
            if (path == "")
            {
                ErrorMessage = CommonData.OutputPathEmpty;
            }
            else
            {
                try
                {
                    // Writing to an optical drive is refused before any folder creation is tried.
                    if (new DriveInfo(path).DriveType == DriveType.CDRom)
                    {
                        ErrorMessage = CommonData.UnableCreateOnCD;
                    }
                    else
                    {
                        // Creates the folder if missing; an existing folder passes without change.
                        DirectoryInfo di = Directory.CreateDirectory(path);
                    }
                }
                catch (Exception)
                {
                    ErrorMessage = path + "\n" + CommonData.OutputFolderNotExist;
                }
            }

            if (ErrorMessage != "")
            {
                MessageBox.Show(ErrorMessage, CommonData.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            return true;
        }

        /// <summary>
        /// the method loads the file to the CVideoConverterClass instance, that converts it then
        /// </summary>
        /// <param name="name">the path to the loaded file</param>
        /// <param name="converter">the converter that takes the instance of the file</param>
        /// <param name="showMessage">a flag that mentions whether or not should a special message be shown, if something wrong with the file</param>
        /// <returns>true if there's no exception and the file was successfully loaded, and false if there was an exception, though it also shows a message, if the flag showMessage is true</returns>
        public static bool OpenFileWithConverter(string name, CVideoConverterClass converter, bool showMessage)
        {
            // Files from a DVD's structure are refused by extension before the converter is
            // touched.
            string extension = Path.GetExtension(name).ToLower();

            if (extension.Equals(".ifo") || extension.Equals(".vob") || extension.Equals(".bup"))
            {
                if (showMessage)
                    MessageBox.Show(name + "\n\n" + CommonData.FileFormatNotSupported, CommonData.Information, MessageBoxButtons.OK, MessageBoxIcon.Information);

                return false;
            }

            try
            {
                converter.Open(name);

                // A zero or negative duration after opening is treated as an unreadable file.
                if (converter.Duration <= 0)
                {
                    if (showMessage)
                    {
                        MessageBox.Show(name + "\n\n" + CommonData.CannotReadFile, CommonData.Information, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }

                    return false;
                }
            }
            catch (Exception)
            {
                // Any exception from the converter is reported as an install problem, not a file
                // problem.
                if (showMessage)
                {
                    MessageBox.Show(CommonData.ReinstallProgramm, CommonData.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }

                return false;
            }

            return true;
        }

        /// <summary>
        /// the method loads presets to the comboBox, that are actually all presets
        /// </summary>
        /// <param name="combobox">the box that will contain all loaded presets</param>
        /// <param name="presets">a few presets containing all information about different types of conversion</param>
        public static void LoadPresetsToComboBox(ComboBox combobox, List<Preset> presets)
        {
            // Existing items are removed first so repeated loads do not duplicate presets.
            combobox.Items.Clear();

            foreach (Preset preset in presets)
            {
                combobox.Items.Add(new ComboBoxItem<Preset>(preset, preset.Name));
            }
        }
    }
}
