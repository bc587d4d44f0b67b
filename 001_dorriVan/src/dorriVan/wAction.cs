/*
 * Declares a producer that returns T and callbacks that receive a result, optionally with a
 * selected item.
 */
namespace dorriVan
{
    public delegate T wAction<T>();
    public delegate void wAsyncAction<T>(T result);
    public delegate void wAsyncAction<T, U>(T result, U selectedItem);

}
