/*
 * Declares a model that opens a detail dialog in a given enDetailDialog mode.
 */
namespace dorriVan.Models
{
    #region interfaces
    public interface IMasterDetailModel
    {
        void ShowDialog(enDetailDialog mode);
    }
    #endregion
}
