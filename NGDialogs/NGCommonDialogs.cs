using Microsoft.Win32;

namespace NGDialogs
{
    /// <summary>
    /// The file dialogs of the data view.
    /// </summary>
    public static class NGCommonDialogs
    {
        /// <summary>
        /// Asks where to save an image; the chosen path, or null when cancelled.
        /// </summary>
        public static string SaveImage(string folder, string fileName, string extension, string filter, int filterIndex)
        {
            return Save(folder, fileName, extension, filter, filterIndex);
        }

        /// <summary>
        /// Asks where to save a configuration; the chosen path, or null when cancelled.
        /// </summary>
        public static string SaveConfigurationAs(string folder, string fileName, string extension, string filter)
        {
            return Save(folder, fileName, extension, filter, 1);
        }

        static string Save(string folder, string fileName, string extension, string filter, int filterIndex)
        {
            SaveFileDialog dialog = new SaveFileDialog
            {
                InitialDirectory = folder,
                FileName = fileName,
                DefaultExt = extension,
                Filter = filter,
                FilterIndex = filterIndex
            };
            return dialog.ShowDialog() == true ? dialog.FileName : null;
        }
    }
}
