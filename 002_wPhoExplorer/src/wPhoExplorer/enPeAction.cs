/*
 * Gives each folder or file action its own named value.
 */
namespace wPhoExplorer
{
	public enum enPeAction
	{
		/// <summary>
		/// This is value zero, so an unset enPeAction defaults to None.
		/// </summary>
		None,
		CreateDir,
		OpenDir,
		PasteDir,
		Create,
		Open,
		Copy,
		Cut,
		Paste,
		Rename,
		Delete,
		RemoveFromFavorites,
		ShowFullPath,
		AddToFavorites,
		ShowProperties,
	}
}
