/*
 * Thin wrappers over the phone's app registry and native calls: checking whether an app is
 * installed, launching it, turning Win32 error codes into text and calling ExitWindowsEx. The two
 * registry calls turn any exception into a logged false. GetErrorMessage builds its own text when
 * the system has none for the code.
 */
using System;
using dorriVan;
using WindowsPhone.Native;

namespace wxNativeCOM
{
    public class SystemX
    {
        public static bool XapIsInstalled(Guid productId)
        {
            try
            {
                return new ApplicationApi.Application(productId).IsInstalled();
            }
            catch (Exception ex)
            {
                wLogger.I.Exception = ex;
                return false;
            }
        }

        public static bool Launch(Guid productId, string args)
        {
            try
            {
                ApplicationApi.Launch(productId, args);
                return true;
            }
            catch (Exception ex)
            {
                wLogger.I.Exception = ex;
                return false;
            }
        }

        /// <summary>
        /// The system's text for a Win32 error code.
        /// </summary>
        public static string GetErrorMessage(int errorCode)
        {
            // With no system text, 255 gives "Unknown error 255 (0xFF)".
            return CoreDll.FormatMessage(errorCode) ?? string.Format("Unknown error {0} (0x{0:X})", errorCode);
        }

        public static bool ExitWindowsEx(enExitWindowsEx flags)
        {
            return FileX.Result(CoreDll.ExitWindowsEx((uint)flags, 0));
        }
    }
}
