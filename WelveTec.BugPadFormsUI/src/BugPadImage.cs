using System.Windows.Forms;

namespace WelveTec.BugPadFormsUI
{
    /// <summary>
    /// Image resources.
    /// </summary>
    public enum BugPadImage
    {
        /// <summary>
        /// FolderClosed image.
        /// </summary>
        FolderClosed = 0,
        
        /// <summary>
        /// FolderOpen image.
        /// </summary>
        FolderOpen = 1,
        
        /// <summary>
        /// SearchFolder image.
        /// </summary>
        SearchFolder = 2,
        
        /// <summary>
        /// GlobeGreen image.
        /// </summary>
        GlobeGreen = 3,
        
        /// <summary>
        /// Save image.
        /// </summary>
        Save = 4,
        
        /// <summary>
        /// GlobeRed image.
        /// </summary>
        GlobeRed = 5,
        
        /// <summary>
        /// GlobeBlue image.
        /// </summary>
        GlobeBlue = 6,
        
        /// <summary>
        /// GlobeYellow image.
        /// </summary>
        GlobeYellow = 7,
        
        /// <summary>
        /// GlobePurple image.
        /// </summary>
        GlobePurple = 8,
        
        /// <summary>
        /// GlobeOrange image.
        /// </summary>
        GlobeOrange = 9,
        
        /// <summary>
        /// GlobeAqua image.
        /// </summary>
        GlobeAqua = 10,
    }
}
