/*
 * Formats trace lines with a timestamp, a level and the calling class and method, and writes them
 * through System.Diagnostics.Trace under one lock so that concurrent callers do not interleave.
 * setTraceSettings reads the assembly's own .config file and, when tracing is switched on there,
 * adds a file listener.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Configuration;

namespace CaoProv.Amazon.AWSS3
{
    class TraceEx
    {
        /// <summary>
        /// 複数スレッドからの同時出力を防ぐためのロックオブジェクト。
        /// </summary>
        private static readonly Object TraceLockObj = new object();

        public static void TraceInformation(string format, params object[] args)
        {
            // The message always goes through string.Format, so literal braces must be doubled
            // even when no arguments are passed.
            string message = string.Format(format, args);
            TraceWriteLine(TraceLevelEx.TokuiInfo, message, 2);
        }

        public static void TraceError(string format, params object[] args)
        {
            string message = string.Format(format, args);
            TraceWriteLine(TraceLevelEx.Error, message, 2);
        }

        public static void TraceWriteLine(string format)
        {
            // Logs at TokuiWarning and skips formatting, so braces in the text are written as they
            // are.
            TraceWriteLine(TraceLevelEx.TokuiWarning, format, 2);
        }

        public static void TraceWriteLine(TraceLevelEx traceLevel, string format, params object[] args)
        {
            string message = string.Format(format, args);
            TraceWriteLine(traceLevel, message, 2);
        }

        /// <summary>
        /// stack counts frames from here: 0 is this method, 1 the public wrapper and 2 the
        /// wrapper's caller. Each wrapper therefore passes 2 so that the line names the code that
        /// called it.
        /// </summary>
        private static void TraceWriteLine(TraceLevelEx traceLevel, string message, int stack)
        {
            lock (TraceLockObj)
            {
                // frame = 1:TraceWriteLine, 2:TraceError, 3:呼び出し元。
                // 第1引数は呼出元メソッド以降のスタック数。
                StackFrame sf = new StackFrame(stack);

                // メソッド名
                string methodName = sf.GetMethod().Name;

                // クラス名
                string className = sf.GetMethod().ReflectedType.Name;

                // Layout: the timestamp, then the level left-aligned in 20 columns, then
                // Class#Method in 55 columns, then the message.
                message = string.Format("{0},{1,-20},{2,-55},   {3}",
                    DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss.fff"), traceLevel.ToString(),
                    className + "#" + methodName, message);

                Trace.WriteLine(message);

            }
        }

        public static void setTraceSettings()
        {
            #region Assemblyの取得
            // Settings come from the file beside the assembly and named after it, for example
            // X.dll.config for X.dll; a missing file leaves tracing unconfigured.
            string configPath = typeof(TraceEx).Assembly.Location + ".config";

            if (!File.Exists(configPath))
                return;

            ExeConfigurationFileMap map = new ExeConfigurationFileMap();

            map.ExeConfigFilename = configPath;
            // configファイルの読み込み  
            System.Configuration.Configuration config = ConfigurationManager.OpenMappedExeConfiguration(map, ConfigurationUserLevel.None);
            #endregion

            // Only the exact lowercase string true enables file output; a missing key compares as
            // null and counts as off.
            if (config.AppSettings.Settings["TraceOutput"]?.Value == "true")
            {
                // ログ設定
                string traceFile = config.AppSettings.Settings["TraceFile"]?.Value ?? "AmazonS3Log.txt";

                // TraceFile defaults to AmazonS3Log.txt and is combined with the assembly's
                // directory, so a relative name lands beside the assembly.
                TextWriterTraceListener listener 
                    = new TextWriterTraceListener(Path.Combine(Path.GetDirectoryName(typeof(TraceEx).Assembly.Location), traceFile));

                Trace.AutoFlush = true;
                // Each call adds another listener, so calling this twice writes every line to the
                // file twice.
                Trace.Listeners.Add(listener);
            }
        }
    }
}
