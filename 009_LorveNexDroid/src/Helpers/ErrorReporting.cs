/*
 * Looks up an error number in a fixed table, turns that entry's action bitmask into one flag per
 * action, and builds a pipe-separated record holding the time, the caller's text, the table number
 * and message, and the current stack. The record is appended to a per-run log file when the entry
 * requests file logging. A single instance, created on first use of Instance, owns the log path
 * and the lock that serializes writes. ErrorReportingPrivate sets both, so it must run before
 * Report. An entry that asks to raise a system exception without displaying to the user makes
 * Report throw.
 */
using System;
using System.Diagnostics;
using System.IO;
using Android.Webkit;

namespace LorveNex.Droid.Helpers
{
    public class ErrorReporting
    {
        /// <summary>
        /// Number of the table's last entry, which Report also uses for any number that has no
        /// match in the table.
        /// </summary>
        public const int ERR_NUMBER_NOT_REGISTERED_YET = Int32.MinValue;
        public const int DEFAULT = 0;
        readonly string TAG = "AT_ErrorRep";

        /// <summary>
        /// Shared across calls: each Report call overwrites it, including with null.
        /// </summary>
        Exception _exceptionIn = null;



        // Private Types
        class ErrorType
        {
            public int errorNumber;
            /// <summary>
            /// Bitwise OR of ErrorAction values cast to int; 0 requests no action.
            /// </summary>
            public int errorActionList;
            public string message;


            public ErrorType(int errNum, int errActList, string msg)
            {
                this.errorNumber = errNum;
                this.errorActionList = errActList;
                this.message = msg;
            }
        }

        // Mutex
        private object errorLogFileLock;

        /// <summary>
        /// Report scans this in order and takes the first matching number, so a later duplicate
        /// number is never reached. Because of that scan, the catch-all entry has to stay last.
        /// </summary>
        readonly ErrorType[] errors =
        {
            new ErrorType(
                0,
                (int)(
                        ErrorAction.LogToFile |
                        ErrorAction.DisplayToUser |
                        ErrorAction.LogToServer), "Default Error ")
            ,


            new ErrorType(
                ERR_NUMBER_ANDROID_MAP_NOT_INITIALIZED,
                (int)(
                        ErrorAction.LogToFile |
                        ErrorAction.DisplayToUser |
                        ErrorAction.LogToServer)
                , "Camera will not open ")
            ,


            new ErrorType(ERR_NUMBER_ANDROID_FISHMODE_MAIN_ACTIVITY_ON_CREATE_ERR,
            (int)(
                ErrorAction.LogToFile |
                ErrorAction.DisplayToUser)
                , "FishMode Main Activity File")
            ,
            new ErrorType(ERR_NUMBER_SERVER_RESULT_FAIL_CATCH_ALL, 0, "Server result fail catch all")
            ,
            new ErrorType(ERR_NUMBER_SERVER_SYNC_FAIL_CATCH,
            (int)(
                ErrorAction.DisplayToUser)
                , "Server Sync Failure")
            ,
            // Default. Must remain the last one in this list.
            new ErrorType(
                ERR_NUMBER_NOT_REGISTERED_YET,
                (int)(ErrorAction.DisplayToUser)
                , "Error not registered yet ")

        };

        // Public Types
        public enum ErrorAction
        {
            /// <summary>
            /// Each value is its own bit, so entries combine them with |;
            /// LogToFile|DisplayToUser|LogToServer is 2+8+16 = 26.
            /// </summary>
            LogToFile = 2,
            LogToDeveloperScreen = 4,
            DisplayToUser = 8,
            LogToServer = 16,
            RaiseSystemException = 32,
            Assert = 64,
            UpgradeScreen = 128,
            Default = 256
        };

        // fields
        private string DataPathFile;
        // methods
        void ErrorReportingPrivate()
        {
            // The yyyyMMddHHmmss stamp puts the creation second into the name, so each instance
            // writes its own log file.
            DataPathFile = Path.Combine(FileSystemUtils.getExternalAppStorageFolder(), DateTime.Now.ToString("yyyyMMddHHmmss") + "_FishLogErrorLog.txt");

            // Report locks on this object before writing, so Report fails if this method has not
            // run first; Instance runs it.
            errorLogFileLock = new object();
        }

        /// <summary>
        /// ERR_NUMBER_ANDROID_LURE_CHOOSER_ARGS_NULL and INVALID_JSON have no table entry, so
        /// Report handles them as not registered.
        /// </summary>
        public const int ERR_NUMBER_ANDROID_MAP_NOT_INITIALIZED = -1001;
        public const int ERR_NUMBER_ANDROID_FISHMODE_MAIN_ACTIVITY_ON_CREATE_ERR = -2001;
        public const int ERR_NUMBER_ANDROID_LURE_CHOOSER_ARGS_NULL = -3001;
        public const int INVALID_JSON = -4000;
        public const int ERR_NUMBER_SERVER_RESULT_FAIL_CATCH_ALL = -400001;
        public const int ERR_NUMBER_SERVER_SYNC_FAIL_CATCH = -400002;
        // static properties
        private static ErrorReporting _instance = null;
        private static object instanceLock = new object();
        public static ErrorReporting Instance
        {
            get
            {
                // Every get takes the lock, so creation and initialization happen once even when
                // threads race on first access.
                lock (instanceLock)
                {
                    if (_instance == null)
                    {
                        _instance = new ErrorReporting();
                        _instance.ErrorReportingPrivate();
                    }
                    return _instance;
                }
            }
        }

        public void Report(int errNumber)
        {
            Report(errNumber, "", null);
        }
        public void Report(int errNumber, string extraMessage, Exception _ex = null)
        {

            _exceptionIn = _ex;

            // Get instance of error
            ErrorType err = errors[errors.Length - 1];
            for (int i = 0; i < errors.Length; i++)
            {
                if (errors[i].errorNumber == errNumber)
                {
                    err = errors[i];
                    break;
                }
            }

            bool bLogToFile = false;
            bool bLogToDeveloperScreen = false;
            bool bDisplayToUser = false;
            bool bLogToServer = false;
            bool bRaiseSystemException = false;
            bool bAssert = false;
            bool bUpgrade = false;


            // Each flag is true when its bit is set; mask 8 (DisplayToUser alone) sets only
            // bDisplayToUser.
            bLogToFile = (err.errorActionList & (int)ErrorAction.LogToFile) != 0;

            bLogToDeveloperScreen = (err.errorActionList & (int)ErrorAction.LogToDeveloperScreen) != 0;
            bDisplayToUser = (err.errorActionList & (int)ErrorAction.DisplayToUser) != 0;
            bLogToServer = (err.errorActionList & (int)ErrorAction.LogToServer) != 0;
            bRaiseSystemException = (err.errorActionList & (int)ErrorAction.RaiseSystemException) != 0;
            bAssert = (err.errorActionList & (int)ErrorAction.Assert) != 0;
            bUpgrade = (err.errorActionList & (int)ErrorAction.UpgradeScreen) != 0;

            StackTrace st = new StackTrace();

            StackTrace trace = new StackTrace();
            // Walks the frames from the innermost one, Report itself, outward, building a compact
            // list of method names separated by '|'.
            StackFrame[] stackFrames = trace.GetFrames();
            var str = string.Empty;

            foreach (StackFrame stackFrame in stackFrames)
            {
                System.Reflection.MethodBase method = stackFrame.GetMethod();
                str += method.Name + "|";
            }

            // Record layout: local time, extra message, table number, table message, the full
            // stack text, then the name list after a space.
            var errString = DateTime.Now.ToString() + "|" + extraMessage + "|" + err.errorNumber.ToString() + "|" + err.message + "|" + st.ToString();
            errString += " " + str;

            #region FileAction
            if (bLogToFile)
            {
                try
                {
                    lock (errorLogFileLock)
                    {
                        // The true argument opens the file for appending and creates it if
                        // missing; the writer is disposed after each record.
                        using (StreamWriter errFile = new StreamWriter(this.DataPathFile, true))
                        {

                            errFile.Write(errString + "\r\n");
                            errFile.Flush();

                        }
                    }


                }
                catch (Exception ex)
                {
                    // A write failure only goes to the Android log under TAG, and Report carries
                    // on.
                    Android.Util.Log.Error(this.TAG, ex.Message);

                }



            }
            #endregion
            #region SystemExceptionAction
            // Entries that also display to the user skip raising; no entry in the table sets
            // RaiseSystemException.
            if ((bRaiseSystemException) && (!bDisplayToUser))
            {
                if(_exceptionIn == null)
                    throw new Exception(errString);
                else
                    throw _exceptionIn;

            }
            #endregion
        }



    }
}
