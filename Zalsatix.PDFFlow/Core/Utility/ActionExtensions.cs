/*
 * Runs an action a given number of times; zero or negative counts run it not at all.
 */
using System;

namespace Zalsatix.PDFFlow.Core.Utility
{
    internal static class ActionExtensions
    {
        public static void Repeat(this Action action, int times)
        {
            while (times-- > 0)
                action();
        }
    }
}
