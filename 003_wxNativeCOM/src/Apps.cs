using System;

namespace wxNativeCOM
{
    /// <summary>
    /// ProductIDs of the phone's own apps.
    /// </summary>
    public class Apps
    {
        public static readonly Guid PhoneSettings = new Guid("4a84c900-6abe-4a53-8a1a-91daccbad707");
    }
}
