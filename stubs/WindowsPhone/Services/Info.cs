// Stands in for the Windows Phone platform: what the phone tells about itself. The project reads none
// of it; its files name the namespace in usings.
namespace Microsoft.Phone.Info
{
    public static class DeviceStatus { }
}
