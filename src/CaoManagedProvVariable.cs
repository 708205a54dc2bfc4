/*
 * Represents one named variable under a controller, task, robot, extension or file object, and
 * turns writes of controller user variables into uploads. Initialization parses the Path and
 * Overwrite options and normalizes the path. It then accepts the name when it is either a
 * registered system variable, marked by a leading @, or a non-blank user name. Reads and writes
 * split on the @ prefix; each side first resolves a SystemVariableInfo or UserVariableInfo key
 * against the controller's static maps, then switches on the owning object type. Among value
 * accesses, only the SDK version and security protocol reads and the controller upload write
 * return without throwing.
 */
namespace CaoProv.Amazon.AWSS3
{
    using CaoProv.Amazon.AWSS3.Configuration;
    using CaoProv.Amazon.AWSS3.IO;
    using Microsoft.Win32;
    using ORiN2.CAO.Provider.Utility;
    using ORiN2.ManagedCaoProvBase;
    using System;
    using System.Configuration.Install;
    using System.IO;
    using System.Net;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Runtime.Remoting;


    [ComVisible(false), Serializable]
    public class CaoManagedProvVariable : CaoManagedProvVariableBase
    {
        /// <summary>
        /// Destination folder for uploads. After FinalInitialize it always ends with the UnixPath
        /// separator, and a blank Path option becomes the bare separator.
        /// </summary>
        private string _optionPath = "";
        /// <summary>
        /// The parent passed to FinalInitialize, cast to the controller; PutUserVariableValue
        /// checks its root and calls its Upload.
        /// </summary>
        private CaoManagedProvController _clsProvCtrl;
        /// <summary>
        /// Overwrite flag forwarded to Upload. It stays false when the Overwrite option is absent
        /// or blank.
        /// </summary>
        private bool _optionOver = false;

        public CaoManagedProvVariable()
            : base()
        {
        }
       
        protected override void FinalInitialize(string bstrName, string bstrOption, CaoManagedProvBase parent)
        {
            string strOverwriteOption = "";
            _clsProvCtrl = (CaoManagedProvController)parent;

            // Options are parsed only for a non-blank option string; otherwise the path stays
            // empty and is later normalized to the separator.
            if (!string.IsNullOrWhiteSpace(bstrOption))
            {
                OptionStringParser Parser = new OptionStringParser(bstrOption);
                _optionPath = Parser[UserVariableOption.OptionPath];
                strOverwriteOption = Parser[UserVariableOption.OptionOverWrite];
            }
            // bool.TryParse accepts only true or false, ignoring case and surrounding whitespace,
            // so a value such as 1 or yes raises ArgumentException before any name check runs.
            if (!string.IsNullOrWhiteSpace(strOverwriteOption))
            {
                if (!bool.TryParse(strOverwriteOption, out _optionOver))
                {
                    throw new ArgumentException();
                }
            }
            
            // Example: a Path of backup becomes backup followed by the separator.
            _optionPath = CheckDestinationPath(_optionPath);

            // A system variable must already be registered in systemVariableMap for this parent
            // type; otherwise control falls through to the NotImplementedException at the end.
            if (Name.StartsWith("@"))
            {
                SystemVariableInfo info = new SystemVariableInfo(GetObjectType(), Name);
                if (CaoManagedProvController.systemVariableMap.ContainsKey(info))
                {
                    return;
                }
            }
            else
            {
                // A user variable is accepted when it is registered for this parent type, or
                // otherwise whenever the name passed in is not empty or whitespace, so only a
                // blank name reaches the throw.
                UserVariableInfo info = new UserVariableInfo(GetObjectType(), Name);

                if (CaoManagedProvController.userVariableMap.ContainsKey(info))
                {
                    return;
                }
                if (!string.IsNullOrEmpty(bstrName) && !string.IsNullOrWhiteSpace(bstrName))
                {
                    return;
                }
            }

            throw new NotImplementedException("The method or operation is not implemented.");
        }

        private string CheckDestinationPath(string strPath)
        {
            if (string.IsNullOrWhiteSpace(strPath))
            {
                // A blank path means the root, represented by the separator alone.
                return UnixPath.DirectorySeparatorChar.ToString();
            }
            
            // Appends the separator once. A path that already ends with it, such as the result of
            // an earlier call, is returned unchanged.
            if (!strPath.EndsWith(UnixPath.DirectorySeparatorChar.ToString()))
            {
                return strPath + UnixPath.DirectorySeparatorChar.ToString();
            }

            return strPath;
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
                return 0;
            }
        }

        public override string Help
        {
            get
            {
                return "";
            }
        }

        public override int Microsecond
        {
            get
            {
                throw new NotImplementedException("The method or operation is not implemented.");
            }
        }

        /// <summary>
        /// Both accessors choose their path by the @ prefix of Name. Only the getter passes its
        /// result through ManagedCaoProvUtility.ConvertDecimalToCy, so that conversion applies to
        /// reads and not to writes.
        /// </summary>
        public override object Value
        {
            get
            {
                object objRet = null;

                if (Name.StartsWith("@"))
                {
                    objRet = GetSystemVariableValue();
                }
                else
                {
                    objRet = GetUserVariableValue();
                }

                return ManagedCaoProvUtility.ConvertDecimalToCy(objRet);
            }
            set
            {
                if (Name.StartsWith("@"))
                {
                    PutSystemVariableValue(value);
                }
                else
                {
                    PutUserVariableValue(value);
                }
            }
        }

        /// <summary>
        /// Maps the runtime type of Parent to the ParentObjectType used in the map keys; a parent
        /// of any other type raises InvalidOperationException.
        /// </summary>
        private ParentObjectType GetObjectType()
        {
            if (Parent is CaoManagedProvController)
            {
                return ParentObjectType.Controller;
            }
            if (Parent is CaoManagedProvTask)
            {
                return ParentObjectType.Task;
            }
            if (Parent is CaoManagedProvRobot)
            {
                return ParentObjectType.Robot;
            }
            if (Parent is CaoManagedProvExtension)
            {
                return ParentObjectType.Extension;
            }
            if (Parent is CaoManagedProvFile)
            {
                return ParentObjectType.File;
            }
            throw new InvalidOperationException();
        }

        /// <summary>
        /// Repeats the registration check on every access and throws NotImplementedException when
        /// the name is not in systemVariableMap for this parent type.
        /// </summary>
        private SystemVariableInfo GetSystemVariableInfo()
        {
            SystemVariableInfo info = new SystemVariableInfo(GetObjectType(), Name);
            if (!CaoManagedProvController.systemVariableMap.ContainsKey(info))
            {
                throw new NotImplementedException();
            }

            return info;
        }

        /// <summary>
        /// A name with no entry of its own falls back to the wildcard entry,
        /// UserVariable.PutControl, for the same parent type, and the returned key then carries the
        /// wildcard name. Example: a controller variable named report, with only the controller
        /// wildcard registered, resolves to the wildcard key.
        /// </summary>
        private UserVariableInfo GetUserVariableInfo()
        {
            UserVariableInfo info = new UserVariableInfo(GetObjectType(), Name);
            if (!CaoManagedProvController.userVariableMap.ContainsKey(info))
            {
                info = new UserVariableInfo(GetObjectType(), UserVariable.PutControl);
                if (!CaoManagedProvController.userVariableMap.ContainsKey(info))
                {
                    throw new NotImplementedException();
                }
            }

            return info;
        }

        private object GetSystemVariableValue()
        {
            SystemVariableInfo info = GetSystemVariableInfo();

            // Upper-casing lets the switch compare against the upper-case SystemVariable constants
            // whatever the case of the registered name.
            string strName = info.Name.ToUpper();

            bool bnew = false;
            object objRet = null;

            switch (info.ParentObject)
            {
                case ParentObjectType.Controller:
                    switch (strName)
                    {
                        case SystemVariable.AWSSDKVersion:
                            objRet = S3DirectoryInfoEx.SdkVersion;
                            break;
                        // Returns the flags enum's string form, for example Tls12, or a
                        // comma-separated list when several protocols are enabled.
                        case SystemVariable.SecurityProtocolType:
                            objRet = ServicePointManager.SecurityProtocol.ToString();
                            break;
                        default:
                            bnew = true;
                            break;
                    }
                    break;
                case ParentObjectType.Extension:
                    bnew = true;
                    break;
                case ParentObjectType.File:
                    bnew = true;
                    break;
                case ParentObjectType.Robot:
                    bnew = true;
                    break;
                case ParentObjectType.Task:
                    bnew = true;
                    break;
                default:
                    bnew = true;
                    break;
            }

            // bnew marks each case that has no value, so every system variable other than the two
            // controller ones ends in NotImplementedException.
            if (bnew == true)
            {
                throw new NotImplementedException();
            }

            return objRet;
        }

        private object GetUserVariableValue()
        {
            UserVariableInfo info = GetUserVariableInfo();

            string strName = info.Name.ToUpper();

            bool bnew = false;
            object objRet = null;

            // Every parent type sets bnew, so reading a user variable always throws
            // NotImplementedException once its key has resolved.
            switch (info.ParentObject)
            {
                case ParentObjectType.Controller:
                    bnew = true;
                    break;
                case ParentObjectType.Extension:
                    bnew = true;
                    break;
                case ParentObjectType.File:
                    bnew = true;
                    break;
                case ParentObjectType.Robot:
                    bnew = true;
                    break;
                case ParentObjectType.Task:
                    bnew = true;
                    break;
                default:
                    bnew = true;
                    break;
            }

            if (bnew == true)
            {
                throw new NotImplementedException();
            }

            return objRet;
        }

        private void PutSystemVariableValue(object value)
        {
            SystemVariableInfo info = GetSystemVariableInfo();

            string strName = info.Name.ToUpper();

            bool bnew = false;

            // All branches set bnew, so writing a system variable throws once the key lookup
            // succeeds.
            switch (info.ParentObject)
            {
                case ParentObjectType.Controller:
                    bnew = true;
                    break;
                case ParentObjectType.Extension:
                    bnew = true;
                    break;
                case ParentObjectType.File:
                    bnew = true;
                    break;
                case ParentObjectType.Robot:
                    bnew = true;
                    break;
                case ParentObjectType.Task:
                    bnew = true;
                    break;
                default:
                    bnew = true;
                    break;
            }

            if (bnew == true)
            {
                throw new NotImplementedException();
            }
        }

        private void PutUserVariableValue(object value)
        {
            UserVariableInfo info = GetUserVariableInfo();

            string strName = info.Name.ToUpper();

            bool bnew = false;

            switch (info.ParentObject)
            {
                case ParentObjectType.Controller:
                    // This is the only write that succeeds. A controller user variable with a
                    // non-null root is handed to Upload with the flag and path from
                    // initialization; for example, Path backup and Overwrite true give
                    // Upload(true, backup plus separator, value). A null root falls through to
                    // NotImplementedException.
                    if(_clsProvCtrl.root != null)
                        this._clsProvCtrl.Upload(_optionOver, _optionPath, value);
                    else
                        bnew = true;

                    break;
                case ParentObjectType.Extension:
                    bnew = true;
                    break;
                case ParentObjectType.File:
                    bnew = true;
                    break;
                case ParentObjectType.Robot:
                    bnew = true;
                    break;
                case ParentObjectType.Task:
                    bnew = true;
                    break;
                default:
                    bnew = true;
                    break;
            }

            if (bnew == true)
            {
                throw new NotImplementedException();
            }
        }
    }
}
