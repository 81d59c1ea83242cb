using System.Diagnostics;
using HPdf;

namespace Zalsatix.PDFFlow.Core.Infrastructure.ExceptionHandling
{
    /// <summary>
    /// The error callback given to every native document. libharu calls it from native code, where
    /// a managed exception would abort the process, so it only traces the error; the binding then
    /// resets the error and throws for the call that failed.
    /// </summary>
    internal static class ExceptionHandler
    {
        /// <summary>
        /// One delegate for the whole process, held in a static field so the native side never
        /// calls a collected delegate.
        /// </summary>
        private static readonly HPDF_ErrorHandler _instance = OnError;

        public static HPDF_ErrorHandler Instance => _instance;

        private static void OnError(nuint errorNo, nuint detailNo, System.IntPtr userData)
        {
            Trace.WriteLine($"libharu error 0x{(ulong)errorNo:X4}, detail {(ulong)detailNo}");
        }
    }
}
