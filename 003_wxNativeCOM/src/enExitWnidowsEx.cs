using System;

namespace wxNativeCOM
{
    public enum enExitWnidowsEx : uint
    {
        EWX_LOGOFF = 0,
        EWX_SHUTDOWN = 1,
        EWX_REBOOT = 2,
        EWX_POWEROFF = 8
    }
}
