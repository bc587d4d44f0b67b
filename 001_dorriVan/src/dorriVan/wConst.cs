/*
 * Holds fixed identifier strings in GUID format; as const fields their values are copied into
 * calling code at compile time, so any change needs callers rebuilt.
 */
using System.Windows;

namespace dorriVan
{
    public static class wConst
    {
        public const string wPhoExplorerGuid = "00000000-0000-0000-0000-000000000001";
        public const string wPhoManagerGuid = "00000000-0000-0000-0000-000000000002";
        public const string wPhoStatusGuid = "00000000-0000-0000-0000-000000000003";
        public const string wPhoControllerGuid = "00000000-0000-0000-0000-000000000004";

        public const string wAppStoreGuid = "00000000-0000-0000-0000-000000000005";
    }
}
