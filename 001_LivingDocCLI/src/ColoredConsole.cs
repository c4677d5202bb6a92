/*
 * Writes one line to the console in a given colour, then restores the previous colour. Errors go
 * to standard error with an "Error: " prefix; warnings and info lines go to standard output.
 */
using System;
using System.IO;

namespace LivingDoc.CLI
{
    public static class ColoredConsole
    {
        public static void WriteInfoLine(string line)
        {
            WriteLine(Console.Out, ConsoleColor.DarkGreen, line);
        }

        public static void WriteErrorLine(string line)
        {
            WriteLine(Console.Error, ConsoleColor.Red, "Error: " + line);
        }

        public static void WriteWarningLine(string line)
        {
            WriteLine(Console.Out, ConsoleColor.Yellow, "Warning: " + line);
        }

        private static void WriteLine(TextWriter textWriter, ConsoleColor foregroundColor, string line)
        {
            // The colour is saved and restored around each write, so one coloured message does not
            // change the colour of later console output.
            var oldColor = Console.ForegroundColor;
            Console.ForegroundColor = foregroundColor;
            textWriter.WriteLine(line);
            Console.ForegroundColor = oldColor;
        }
    }
}
