/*
 * Appends timestamped debug lines to a fixed text file. Every method is Conditional("DEBUG"), so
 * calls are dropped when the calling code is built without DEBUG. InitLog recreates the file with
 * a header and stores the view model whose WorkPlaceState ends each Log line; LogStatic writes
 * "N/A" in that column.
 */
using ClerkLibrary.ViewModel;
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;

namespace ClerkLibrary.Logging
{
    public class Logger
    {
        private ClerkWindowVM _viewModel;

        public Logger(ClerkWindowVM vm)
        {}

        [Conditional("DEBUG")]
        public void InitLog(ClerkWindowVM vm)
        {
            try
            {
                File.Delete(@"C:\ClerkDebugLog.txt");
                using (StreamWriter sw = new StreamWriter(@"C:\ClerkDebugLog.txt", true))
                {
                    sw.WriteLine("    TIMESTAMP                                 EVENT                         WORKPLACESTATE");
                    sw.WriteLine();
                }
            }
            catch
            {
            }
            // Assigned outside the try, so Log can use the view model even if the header could not
            // be written.
            _viewModel = vm;
        }
        
        [Conditional("DEBUG")]
        public void Log(String info)
        {
            try
            {
                using (StreamWriter sw = new StreamWriter(@"C:\ClerkDebugLog.txt", true))
                {
                    string s = string.Format("{0} *** {1}", DateTime.Now.TimeOfDay, info);
                    // The message is padded to 80 characters so the state lines up in its own
                    // column. Before InitLog has run, _viewModel is null and the empty catch drops
                    // the line.
                    sw.WriteLine(s.PadRight(80) +  _viewModel.WorkPlaceState.ToString());                    
                }
            }
            catch
            {
            }
        }

        [Conditional("DEBUG")]
        public static void LogStatic(String info)
        {
            try
            {
                using (StreamWriter sw = new StreamWriter(@"C:\ClerkDebugLog.txt", true))
                {
                    string s = string.Format("{0} *** {1}", DateTime.Now.TimeOfDay, info);
                    sw.WriteLine(s.PadRight(80) + "N/A");
                }
            }
            catch
            {
            }
        }
    }
}
