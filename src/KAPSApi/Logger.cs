/*
 * Provides one shared, lazily created logger whose messages go to DEBUG.DEBUG_OUT at level 10. The
 * first read of Instance creates it under a lock, names it KAPS_n.log and logs a timestamped start
 * line, and later reads return that same object.
 */
using System;

namespace KAPSApi
{
    class Logger
    {
        //Readonly object to lock Logger instance
        private static readonly object padlock = new object();

        private static String fileName;

        private static bool fileOpened = false;

        /// <summary>
        /// Singleton approach for creating an instance
        /// </summary>
        private static Logger instance = null;

        private Logger()
        {
        }

        /// <summary>
        /// Provides access to the singleton instance
        /// </summary>
        public static Logger Instance
        {
            get
            {
                // The lock stops two threads from both seeing null and each creating an instance.
                lock (padlock)
                {
                    if (instance == null)
                    {
                        instance = new Logger();
                        Random rand = new Random();
                        // Next excludes its upper bound, so randNo is 1 to 99; for example, 42
                        // gives KAPS_42.log.
                        int randNo = rand.Next(1, 100);
                        instance.SetFilename(String.Format("KAPS_{0}.log", randNo));

                        // hh with tt gives 12-hour time, for example 02:05:09.123 PM.
                        instance.Log("[" + DateTime.Now.ToString("hh:mm:ss.fff tt") + "]" + " Log started.");
                    }
                    return instance;
                }
            }
        }

        ~Logger()
        {
            Close();
        }

        public void SetFilename(String fn)
        {
            if (fileOpened)
            {
                fileOpened = false;
            }
            // fileName is static, so it is shared process-wide.
            fileName = fn;
            DEBUG.DEBUG_OUT(110, MAIN.DbgHdr + "Logger::SetFilename(): _____LOGGING IS DISABLED_____\n");
        }

        public void Log(String msg)
        {
            DEBUG.DEBUG_OUT(10, MAIN.DbgHdr + msg + "\n");
        }

        public void Close()
        {
            if (fileOpened)
            {
                fileOpened = false;
            }
        }
    }
}
