// Stand-in for the phone: the console program. It starts the app, prints its screen, and reads the
// user's commands (and the answers to the app's dialogs) from standard input.
using System;

namespace Phone
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var screen = Console.Out;
            var keyboard = Console.In;
            var phone = new PhoneHost();
            screen.Write(phone.Start());
            screen.WriteLine("(type help for the commands)");
            while (!phone.Quit)
            {
                screen.Write("> ");
                screen.Flush();
                var line = keyboard.ReadLine();
                if (line == null)
                    break;
                if (Console.IsInputRedirected)
                    screen.WriteLine(line);
                screen.Write(phone.Do(line));
            }
        }
    }
}
