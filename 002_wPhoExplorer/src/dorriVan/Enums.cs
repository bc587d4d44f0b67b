/*
 * Two option lists: actions offered for an installed app, and worker operations starting at None =
 * 0.
 */
namespace dorriVan
{
    public enum enInstalled
    {
       Update,
        Launch,
        Uninstall,
        ShowAppDataFolder,
        ShowInstallFolder
    }

    public enum enXapWorker : int
    {
        None = 0,
        Install,
        Uninstall,
        Launch,
        Terminate
    }
}
