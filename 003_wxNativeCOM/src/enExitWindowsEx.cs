namespace wxNativeCOM
{
    public enum enExitWnidowsEx : uint
    {
        EWX_REBOOT = 2
    }
}
