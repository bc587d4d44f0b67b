/*
 * Entry type whose Title and Note start as literal placeholder text.
 */
namespace dorriVan
{
    public class InstallItem : XapEntry
    {
        public InstallItem()
        {
            this.Title = "{title}";
            this.Note = "{note}";
        }
    }
}
