namespace CaoProv.Amazon.AWSS3
{
    using CaoProv.Amazon.AWSS3.AmazonS3;
    using CaoProv.Amazon.AWSS3.Configuration;
    using CaoProv.Amazon.AWSS3.IO;
    using ORiN2.ManagedCaoProvBase;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Runtime.InteropServices;


    /// <summary>
    /// Controller object of the provider: one bucket, reached with the options of AddController.
    /// It creates the file items and variables, and runs the UPLOAD and DOWNLOAD commands.
    /// </summary>
    [ComVisible(false), Serializable]
    public class CaoManagedProvController : CaoManagedProvControllerBase
    {
        /// <summary>
        /// System variables of every parent type. The value tells whether the variable can be
        /// written.
        /// </summary>
        public static Dictionary<SystemVariableInfo, bool> systemVariableMap = new Dictionary<SystemVariableInfo, bool>()
        {
            {new SystemVariableInfo(ParentObjectType.Controller, SystemVariable.AWSSDKVersion), false},
            {new SystemVariableInfo(ParentObjectType.Controller, SystemVariable.SecurityProtocolType), false},
        };

        /// <summary>
        /// User variables of every parent type. The value tells whether the variable can be written.
        /// </summary>
        public static Dictionary<UserVariableInfo, bool> userVariableMap = new Dictionary<UserVariableInfo, bool>()
        {
            {new UserVariableInfo(ParentObjectType.Controller, UserVariable.PutControl), true},
        };

        /// <summary>
        /// The bucket root, set by FinalInitialize.
        /// </summary>
        public S3DirectoryInfoEx root { get; private set; }

        /// <summary>
        /// The trace settings are read once per process.
        /// </summary>
        static CaoManagedProvController()
        {
            TraceEx.setTraceSettings();
        }

        public CaoManagedProvController()
            : base()
        {
        }


        /// <summary>
        /// Checks the options against argOptionSettings, fills the defaults of missing optional
        /// ones, and connects to the bucket.
        /// </summary>
        protected override void FinalInitialize(string bstrName, string bstrOption, CaoManagedProvBase parent)
        {
            try
            {
                Dictionary<AddControllerOption, string> options = AddControllerSettings.parseOption(bstrOption, AddControllerSettings.argOptionSettings.Keys);
                foreach (var setting in AddControllerSettings.argOptionSettings)
                {
                    if (setting.Value == AddControllerOptionAttribute.Required && string.IsNullOrEmpty(options[setting.Key]))
                    {
                        throw new ArgumentException(string.Format(ExceptionMessage.ArgumentNull, setting.Key.ToStr()));
                    }
                    if (options[setting.Key] == null)
                    {
                        options[setting.Key] = AddControllerSettings.argDefaultValues[setting.Key];
                    }
                }

                // Protocol 0 is HTTP, 1 is HTTPS.
                bool useHttp;
                switch (options[AddControllerOption.Protocol])
                {
                    case "0":
                        useHttp = true;
                        break;
                    case "1":
                        useHttp = false;
                        break;
                    default:
                        throw new ArgumentException(ExceptionMessage.OutOfRange);
                }

                root = S3DirectoryInfoEx.GetRoot(options, useHttp);
            }
            catch (Exception ex)
            {
                TraceEx.TraceError(ex.ToString());
                throw;
            }
            finally
            {
                TraceEx.TraceInformation(TraceMessage.CommandExecuted, "CaoManagedProvController.FinalInitialize");
            }
        }

        protected override void DisposeManagedObjects()
        {
        }

        protected override void DisposeUnmanagedObjects()
        {
        }

        public override int Attribute
        {
            get
            {
                throw new NotImplementedException("The method or operation is not implemented.");
            }
        }

        public override string Help
        {
            get
            {
                throw new NotImplementedException("The method or operation is not implemented.");
            }
        }

        /// <summary>
        /// UPLOAD {local source path, bucket destination path, overwrite} and
        /// DOWNLOAD {bucket source path, local destination path, overwrite}.
        /// </summary>
        protected override object FinalExecute(string bstrCommand, object vntParam)
        {
            try
            {
                if (string.Equals(bstrCommand, ExecuteCommand.Upload, StringComparison.OrdinalIgnoreCase))
                {
                    object[] param = GetExecuteParam(vntParam);
                    Upload(Convert.ToBoolean(param[2]), (string)param[1], param[0]);
                }
                else if (string.Equals(bstrCommand, ExecuteCommand.Download, StringComparison.OrdinalIgnoreCase))
                {
                    object[] param = GetExecuteParam(vntParam);
                    IS3Object s3Object = root.GetS3Object((string)param[0]);
                    if (s3Object == null)
                    {
                        throw new IOException(ExceptionMessage.NotFoundFileOrDirectory);
                    }
                    s3Object.Download((string)param[1], Convert.ToBoolean(param[2]));
                }
                else
                {
                    throw new NotSupportedException(string.Format(ExceptionMessage.NotFoundExecuteCommand, bstrCommand));
                }
                return null;
            }
            catch (Exception ex)
            {
                TraceEx.TraceError(ex.ToString());
                throw;
            }
            finally
            {
                TraceEx.TraceInformation(TraceMessage.CommandExecuted, "CaoManagedProvController.FinalExecute");
                TraceEx.TraceInformation(TraceMessage.CommandOption, string.Format("bstrCommand=[{0}]", bstrCommand ?? "null"));
            }
        }

        private static object[] GetExecuteParam(object vntParam)
        {
            object[] param = vntParam as object[];
            if (param == null || param.Length != 3)
            {
                throw new ArgumentException(ExceptionMessage.WrongNumberOfArgument);
            }
            return param;
        }

        /// <summary>
        /// Uploads the local file or folder whose path is the value written to a user variable.
        /// </summary>
        public void Upload(bool overwrite, string path, object value)
        {
            S3DirectoryInfoEx.Upload(root.Name, (string)value, path, overwrite);
        }

        /// <summary>
        /// The system variables registered for the given parent type.
        /// </summary>
        internal static string[] GetSystemVariableNames(ParentObjectType parentObject)
        {
            return systemVariableMap.Keys.Where(varInfo => varInfo.ParentObject == parentObject).Select(varInfo => varInfo.Name).ToArray();
        }

        public override object get_VariableNames(string bstrOption)
        {
            return GetSystemVariableNames(ParentObjectType.Controller);
        }

        protected override CaoManagedProvFileBase CreateFile(string name, string option)
        {
            return new S3CaoFile();
        }

        protected override CaoManagedProvVariableBase CreateVariable(string name, string option)
        {
            return new CaoManagedProvVariable();
        }

        protected override CaoManagedProvRobotBase CreateRobot(string name, string option)
        {
            return new CaoManagedProvRobot();
        }

        protected override CaoManagedProvTaskBase CreateTask(string name, string option)
        {
            return new CaoManagedProvTask();
        }

        protected override CaoManagedProvExtensionBase CreateExtension(string name, string option)
        {
            return new CaoManagedProvExtension();
        }
    }
}
