using System;

namespace KAPSApi
{
    class DEBUG
    {
        /// <summary>
        /// Writes the text as given, already ending in a newline, to standard error.
        /// </summary>
        public static void DEBUG_OUT(int level, String text)
        {
            Console.Error.Write(text);
        }
    }
}
