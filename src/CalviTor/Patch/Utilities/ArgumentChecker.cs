/*
 * Returns whether the first command-line argument that starts with the given parameter carries the
 * expected value, and false when no argument matches.
 */
using System;

namespace CalviTor.Patch.Utilities
{
    public static class ArgumentChecker
    {
        public static bool IsLaunchedWithCorrectParameter(string parameter, string expectedValue)
        {
            var args = Environment.GetCommandLineArgs();
            foreach (var arg in args)
            {
                if (arg.StartsWith(parameter))
                {
                    // Only the first matching argument is checked: with parameter "-mode", the
                    // argument "-mode=test" matches an expected value of "test".
                    return arg.Replace(parameter + "=", "") == expectedValue;
                }
            }

            return false;
        }
    }
}
