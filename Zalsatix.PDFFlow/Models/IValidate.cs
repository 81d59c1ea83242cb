using System.Runtime.CompilerServices;

namespace Zalsatix.PDFFlow.Models
{
    /// <summary>
    /// An object that checks its own values and throws when one is invalid.
    /// </summary>
    internal interface IValidate
    {
        /// <summary>
        /// The context message names the caller and is put before the error text.
        /// </summary>
        void Validate([CallerMemberName] string contextMessage = "");
    }
}
