/*
 * Flags for SystemX.ExitWindowsEx; only a reboot is defined.
 */
namespace wxNativeCOM
{
    public enum enExitWindowsEx : uint
    {
        EWX_REBOOT = 2
    }
}
