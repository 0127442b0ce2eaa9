using System;

namespace NGApplicationManager
{
    /// <summary>
    /// Folders the views open their file dialogs in.
    /// </summary>
    public static class Paths
    {
        /// <summary>The folder the image save dialog opens in: the user's pictures folder.</summary>
        public static string DataViewImagePath
        {
            get { return Environment.GetFolderPath(Environment.SpecialFolder.MyPictures); }
        }
    }
}
