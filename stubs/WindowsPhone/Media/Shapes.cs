// Stands in for the Windows Phone platform: shapes (they keep their fill and size) and the application
// services the app registers.
using System;
using System.Windows.Media;

namespace System.Windows.Shapes
{
    public abstract class Shape : FrameworkElement
    {
        public static readonly DependencyProperty FillProperty = DependencyProperty.Register("Fill", typeof(Brush), typeof(Shape), null);

        public Brush Fill { get { return (Brush)GetValue(FillProperty); } set { SetValue(FillProperty, value); } }
    }

    public sealed class Rectangle : Shape { }
}

namespace System.Windows
{
    public interface IApplicationService
    {
        void StartService(ApplicationServiceContext context);
        void StopService();
    }

    public sealed class ApplicationServiceContext
    {
        internal ApplicationServiceContext() { }
    }
}
