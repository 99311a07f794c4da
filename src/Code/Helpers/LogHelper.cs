/*
 * Returns a log4net logger named by the compile-time source path of the calling file.
 */
using System.Runtime.CompilerServices;
using log4net;

namespace DRANOVAN.Scanner.Elements.Code.Helpers
{
    internal class LogHelper
    {
        public static ILog GetLogger([CallerFilePath] string filename = "")
        {
            return LogManager.GetLogger(filename);
        }
    }
}
