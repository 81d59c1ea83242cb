/*
 * Builds a WhatsApp send URI for a phone number, adds optional escaped message text, and asks the
 * platform launcher to open it.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace RalriTix.Services
{
    public class Chat
    {
        public static async Task Open(string phoneNumber, string message = null)
        {
            try
            {
               string uriString = "whatsapp://send?phone=" + phoneNumber;
               // Blank or whitespace-only messages add no text parameter; "Hola mundo" is added as
               // &text=Hola%20mundo.
               if (!string.IsNullOrWhiteSpace(message)) uriString += "&text=" + Uri.EscapeDataString(message);

               await Launcher.OpenAsync(new Uri(uriString));
            }
            catch (Exception ex)
            {
                // Any failure reaches the caller as a plain Exception carrying only the original
                // message.
                throw new System.Exception(ex.Message);
            }


        }
    }
}
