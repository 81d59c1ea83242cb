/*
 * Generates short random codes from uppercase letters and digits, using one Random shared by every
 * call.
 */
using System;
using System.Linq;

namespace BraneVel
{
    public static class Utils
    {
        private static Random random = new Random();

        public static string RandomString()
        {
            string Characters="ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
            int StringLength=5;
            // Five picks from 36 characters, such as "K7Q2A", give 36^5 = 60,466,176 possible
            // codes.
            return new string(Enumerable.Repeat(Characters, StringLength)
              .Select(s => s[random.Next(s.Length)]).ToArray());
        }
    }
}
