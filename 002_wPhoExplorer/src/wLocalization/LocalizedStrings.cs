/*
 * Hands out one shared AppResources instance for reading the translated text.
 */
using wPhoExplorer.Localization;

namespace wLocalization
{
	/// <summary>
	/// Provides access to string resources.
	/// </summary>
	public class LocalizedStrings
	{
		public LocalizedStrings()
		{
		}

		/// <summary>
		/// Static, so it is created once and shared by every LocalizedStrings instance.
		/// </summary>
		private static AppResources localizedResources = new AppResources();

		public static AppResources AppResources { get { return localizedResources; } }
	}
}
