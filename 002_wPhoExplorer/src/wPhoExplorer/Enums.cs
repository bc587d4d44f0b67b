/*
 * Menu choices for folders, files and favorites, plus installed-app actions, each numbered from
 * zero in declaration order.
 */
using dorriVan;
namespace wPhoExplorer
{
    public enum enFolderAction
    {
        CreateDir,
        CopyDir,
        CutDir,
        PasteDir,
        RenameDir,
        DeleteDir,
        ShowProperties,
        RemoveFromFavorites,
        ShowFullPath,
        AddToFavorites,
       
    }

    public enum enFilesAction
    {
        Create,
        Open,
        Copy,
        Cut,
        Paste,
        Rename,
        Delete,
        ShowProperties,
        NewText,
        NewPicture

    }

    /// <summary>
    /// Shares two names with enFolderAction, but here they are 0 and 1 rather than 7 and 8, so
    /// casting between the enums changes meaning.
    /// </summary>
    public enum enFavorites
    {
      RemoveFromFavorites,
      ShowFullPath,

    }

    /// <summary>
    /// Same member order as dorriVan.enInstalled, so Update through ShowInstallFolder map to the
    /// same numbers, 0 to 4.
    /// </summary>
    public enum enInstalledEx : int
    {
        Update ,
        Launch ,
        Uninstall,
        ShowAppDataFolder,
        ShowInstallFolder
    }
}
