/*
 * Holds the provider's option parsing and constant tables. AddControllerSettings reads controller
 * options keyed by AddControllerOption names, and AddFileParser reads a file object's name, path
 * and @Create mode. The constant classes name system variables, user-variable options and execute
 * commands. TimeMeasure keeps named stopwatches in a static dictionary shared by its start, pass
 * and stop calls, and writes elapsed times through TraceEx. Those calls are compiled in only where
 * TIMEMEASURE is defined.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ORiN2.CAO.Provider.Utility;
using Amazon.S3.IO;
using System.Linq.Expressions;
using System.Diagnostics;

namespace CaoProv.Amazon.AWSS3.Configuration
{
    /// <summary>
    /// parseOption leaves missing options as null and consults neither argDefaultValues nor
    /// argOptionSettings.
    /// </summary>
    public class AddControllerSettings
    {
        //オプション値の解析
        public static Dictionary<AddControllerOption, string> parseOption(string bstrOption, IEnumerable<AddControllerOption> arguments)
        {
            var Parser = new OptionStringParser(bstrOption);

            // Each requested option is looked up by its enum member name via ToStr; an absent
            // option yields null rather than an error.
            var values = arguments.Select(option =>
                {
                    if (!Parser.ContainsKey(option.ToStr()))
                        return null;

                    return Parser[option.ToStr()];
                }
            );

            // Zip pairs each argument with its value in order. Select is lazy, so arguments is
            // enumerated a second time here and must yield the same sequence both times. Duplicate
            // arguments make ToDictionary throw ArgumentException. Example: asking for Bucket and
            // Protocol when only Bucket is given yields Bucket mapped to its value and Protocol
            // mapped to null.
            return arguments.Zip(values, (key, value) => new { key = key, value = value }).ToDictionary(pair => pair.key, pair => pair.value);
        }

        // 起動オプション
        public static  Dictionary<AddControllerOption, AddControllerOptionAttribute> argOptionSettings = new Dictionary<AddControllerOption, AddControllerOptionAttribute>()
        {
            {AddControllerOption.Bucket, AddControllerOptionAttribute.Required},
            {AddControllerOption.AccessKeyID, AddControllerOptionAttribute.Required},
            {AddControllerOption.SecretAccessKey, AddControllerOptionAttribute.Required},
            {AddControllerOption.Protocol, AddControllerOptionAttribute.Optional},
            {AddControllerOption.Endpoint, AddControllerOptionAttribute.Optional},
            {AddControllerOption.RegionEndpoint, AddControllerOptionAttribute.Optional},
        };

        // 規定値
        public static Dictionary<AddControllerOption, string> argDefaultValues = new Dictionary<AddControllerOption, string>()
        {
            {AddControllerOption.Protocol, "1"},                                            // 通信プロトコル
            {AddControllerOption.Endpoint, string.Empty},                                   // エンドポイント
            {AddControllerOption.RegionEndpoint, string.Empty},                             // リージョンエンドポイント
        };
    }


    /// <summary>
    /// Parses a file object's option string into public fields; each call overwrites fileName,
    /// filePath and createFlag.
    /// </summary>
    public class AddFileParser
    {
        private const string optionNameKey = "FileName";
        private const string optionPathKey = "Path";
        private const string optionCreateKey = "@Create";

        public global::Amazon.S3.IO.FileSystemType fileType;
        public bool createFlag;
        public string fileName;
        public string filePath;

        public void parseOption(string option)
        {
            var parser = new OptionStringParser(option);

            // A missing FileName yields an empty name, and a missing Path yields the root
            // separator. Both fields are set before @Create is parsed, so a non-numeric @Create
            // makes int.Parse throw FormatException after they have already changed.
            fileName = parser.ContainsKey(optionNameKey) ? parser[optionNameKey] : string.Empty;
            filePath = parser.ContainsKey(optionPathKey) ? parser[optionPathKey] : UnixPath.DirectorySeparatorChar.ToString();

            // @Create
            int iOptionCreate = parser.ContainsKey(optionCreateKey) ? int.Parse(parser[optionCreateKey]) : 0;

            createFlag = false;

            // @Create selects the mode: absent or 0 is a file without creation, 1 a file to
            // create, and 2 a directory to create. Any other number leaves fileType as it was and
            // createFlag false.
            if (iOptionCreate == 0 || iOptionCreate == 1)
            {
                fileType = global::Amazon.S3.IO.FileSystemType.File;
                createFlag = iOptionCreate == 1;
            }
            else if (iOptionCreate == 2)
            {
                fileType = global::Amazon.S3.IO.FileSystemType.Directory;
                createFlag = true;
            }
        }
    }

    /// <summary>
    /// These names must stay upper case, because CaoManagedProvVariable upper-cases the registered
    /// name before switching on them.
    /// </summary>
    public class SystemVariable
    {
        /// <summary>
        /// Controllerのシステム変数
        /// </summary>
        public const string AWSSDKVersion = "@AWSSDK_VERSION";	// 変数の属性：読出し
        public const string SecurityProtocolType = "@SECURITY_PROTOCOLTYPE";  // 変数の属性：読出し
    }

    public class UserVariable
    {
        /// <summary>
        /// Wildcard user-variable name; GetUserVariableInfo falls back to this entry when a user
        /// variable has no entry of its own.
        /// </summary>
        public const string PutControl = "*";
    }

    public class UserVariableOption
    {
        /// <summary>
        /// Option keys read by CaoManagedProvVariable.FinalInitialize; the Overwrite value must
        /// parse as a bool.
        /// </summary>
        public const string OptionOverWrite = "Overwrite";
        public const string OptionPath = "Path";
    }

    public class ExecuteCommand
    {
        public const string Upload = "UPLOAD";      // Controllerでのアップロード実行コマンド
        public const string Download = "DOWNLOAD";  // Controllerでのダウンロード実行コマンド
    }

    /// <summary>
    /// 実行時間測定用のクラス
    /// </summary>
    public static class TimeMeasure
    {
        // TIMEMEASUREが定義されているとき測定できます。
        private static Dictionary<string, Stopwatch> _listTimeMeasure = new Dictionary<string, Stopwatch>();


        // 開始。StopTimeMeasureとセットで使います。
        [Conditional("TIMEMEASURE")]
        public static void StartTimeMeasure(string strKeyName, string strOption = "")
        {
            // Conditional drops calls to this method from callers compiled without TIMEMEASURE,
            // and the empty catch keeps timing failures from reaching the measured code.
            try
            {
                // The key is the name alone, or the name, _+_ and the option; for example, Upload
                // and a.txt give Upload_+_a.txt. All three methods build the key the same way, so
                // a start is matched by its passes and stop.
                string strKey = strKeyName + (strOption.Length == 0 ? "" : "_+_") + strOption;

                Stopwatch sw = new Stopwatch();
                sw.Start();

                // Starting an existing key replaces its stopwatch, so timing restarts from this
                // call.
                if (_listTimeMeasure.ContainsKey(strKey))
                {
                    _listTimeMeasure[strKey] = sw;
                }
                else
                {
                    _listTimeMeasure.Add(strKey, sw);
                }
            }
            catch { }
        }

        // 終了　StartTimeMeasureとセットで使います。
        [Conditional("TIMEMEASURE")]
        public static void StopTimeMeasure(string strKeyName, string strOption = "", string strAddLog = "")
        {
            try
            {
                if (0 == _listTimeMeasure.Count)
                {
                    return;
                }

                string strKey = strKeyName + (strOption.Length == 0 ? "" : "_+_") + strOption;
                // A stop without a matching start, or a second stop, returns without logging.
                if (!_listTimeMeasure.ContainsKey(strKey))
                {
                    return;
                }

                Stopwatch sw = _listTimeMeasure[strKey];
                sw.Stop();

                //結果（経過時間）の取得
                if (strOption.Length > 0 && strAddLog.Length > 0)
                    TraceEx.TraceInformation($"Time Measure[{strKeyName}:{strOption}]:{sw.Elapsed.ToString()}:{strAddLog}");
                else if (strOption.Length > 0)
                    TraceEx.TraceInformation($"Time Measure[{strKeyName}:{strOption}]:{sw.Elapsed.ToString()}");
                else
                    TraceEx.TraceInformation($"Time Measure[{strKeyName}:{sw.Elapsed.ToString()}]");

                // Removing the key makes later stop or pass calls for it do nothing until it is
                // started again.
                _listTimeMeasure.Remove(strKey);
            }
            catch { }
        }


        // 通過　StartTimeMeasureで測定中にStopTimeMeasureの完了前にここを通ったら処理時間を測定します。
        [Conditional("TIMEMEASURE")]
        public static void PassTimeMeasure(string strKeyName, string strOption = "", string strAddLog = "")
        {
            try
            {
                if (0 == _listTimeMeasure.Count)
                {
                    return;
                }

                string strKey = strKeyName + (strOption.Length == 0 ? "" : "_+_") + strOption;
                if (!_listTimeMeasure.ContainsKey(strKey))
                {
                    return;
                }

                // Pass reports elapsed time without stopping or removing the stopwatch, so
                // successive passes show cumulative time since the start.
                Stopwatch sw = _listTimeMeasure[strKey];

                //結果（経過時間）の取得
                if (strOption.Length > 0 && strAddLog.Length > 0)
                    TraceEx.TraceInformation($"Time Measure[{strKeyName}:{strOption}]:{sw.Elapsed.ToString()}:{strAddLog}");
                else if (strOption.Length > 0)
                    TraceEx.TraceInformation($"Time Measure[{strKeyName}:{strOption}]:{sw.Elapsed.ToString()}");
                else
                    TraceEx.TraceInformation($"Time Measure[{strKeyName}:{sw.Elapsed.ToString()}]");
            }
            catch { }
        }
    }
}
