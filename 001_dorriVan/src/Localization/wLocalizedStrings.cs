namespace Localization
{
    /// <summary>
    /// Класс, предоставляющий доступ к ресурсу wAppResources со строгой типизацией
    /// для привязки из разметки.
    /// </summary>
    public class wLocalizedStrings
    {
        private static wAppResources appResources = new wAppResources();

        public wLocalizedStrings() { }

        public wAppResources I
        {
            get { return appResources; }
        }

        public string AppTitle
        {
            get
            {
                try
                {
                    return dorriVan.Helper.Title;
                }
                catch
                {
                    return "title";
                }
                
            }
        }
    }
}
