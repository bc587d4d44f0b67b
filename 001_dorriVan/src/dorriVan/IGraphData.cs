/*
 * Supplies a point's coordinates as doubles and formats axis values as label text.
 */
using System.Windows;
using System.Windows.Controls;

namespace dorriVan
{
    public interface IGraphData
    {
        double GetX();
        double GetY();
        string GetXText(double x);
        string GetYText(double y);
    }
}
