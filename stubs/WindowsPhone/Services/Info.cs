// Stands in for the Windows Phone platform: what the phone tells about itself (here: this process and machine).
using System;
using System.Diagnostics;

namespace Microsoft.Phone.Info
{
    public static class DeviceStatus
    {
        public static long DeviceTotalMemory { get { return GC.GetGCMemoryInfo().TotalAvailableMemoryBytes; } }
        public static long ApplicationCurrentMemoryUsage { get { return Process.GetCurrentProcess().WorkingSet64; } }
        public static long ApplicationPeakMemoryUsage { get { return Process.GetCurrentProcess().PeakWorkingSet64; } }
    }
}
