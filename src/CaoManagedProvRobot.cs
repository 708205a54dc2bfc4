/*
 * Robot-level object of the provider that only lists and creates variables; its motion, chuck,
 * hold, halt, identity, help and execute members throw NotImplementedException when called.
 * Variable names come from the controller's shared static systemVariableMap, filtered to robot
 * entries. Every variable requested under a robot is produced as a CaoManagedProvVariable, which
 * later checks its own name and reads or writes its value against the same controller maps.
 */
namespace CaoProv.Amazon.AWSS3
{
    using ORiN2.ManagedCaoProvBase;
    using System;
    using System.Collections.Generic;
    using System.Configuration.Install;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Runtime.Remoting;


    /// <summary>
    /// ComVisible(false) keeps the type out of COM type export, and Serializable lets the runtime
    /// serialize instances.
    /// </summary>
    [ComVisible(false), Serializable]
    public class CaoManagedProvRobot : CaoManagedProvRobotBase
    {
        public CaoManagedProvRobot()
            : base()
        {
        }


        protected override void FinalInitialize(string bstrName, string bstrOption, CaoManagedProvBase parent)
        {
            throw new NotImplementedException("The method or operation is not implemented.");
        }

        /// <summary>
        /// Both dispose overrides are empty because the class declares no fields of its own, so
        /// there is nothing to release.
        /// </summary>
        protected override void DisposeManagedObjects()
        {
        }

        protected override void DisposeUnmanagedObjects()
        {
        }

        public override void Accelerate(int lAxis, float fAccel, float fDecel)
        {
            throw new NotImplementedException("The method or operation is not implemented.");
        }

        public override int Attribute
        {
            get
            {
                throw new NotImplementedException("The method or operation is not implemented.");
            }
        }

        public override void Change(string bstrName)
        {
            throw new NotImplementedException("The method or operation is not implemented.");
        }

        public override void Chuck(string bstrOption)
        {
            throw new NotImplementedException("The method or operation is not implemented.");
        }

        public override void Drive(int lNo, float fMov, string bstrOpt)
        {
            throw new NotImplementedException("The method or operation is not implemented.");
        }

        protected override object FinalExecute(string bstrCommand, object vntParam)
        {
            throw new NotImplementedException("The method or operation is not implemented.");
        }

        public override void GoHome()
        {
            throw new NotImplementedException("The method or operation is not implemented.");
        }

        public override void Halt(string bstrOption)
        {
            throw new NotImplementedException("The method or operation is not implemented.");
        }

        public override string Help
        {
            get
            {
                throw new NotImplementedException("The method or operation is not implemented.");
            }
        }

        public override void Hold(string bstrOption)
        {
            throw new NotImplementedException("The method or operation is not implemented.");
        }

        public override object ID
        {
            get
            {
                throw new NotImplementedException("The method or operation is not implemented.");
            }
            set
            {
                throw new NotImplementedException("The method or operation is not implemented.");
            }
        }

        public override void Move(int lComp, object vntPose, string bstrOpt)
        {
            throw new NotImplementedException("The method or operation is not implemented.");
        }

        public override void Rotate(object vntRotSuf, float fDeg, object vntPivot, string bstrOpt)
        {
            throw new NotImplementedException("The method or operation is not implemented.");
        }

        public override void Speed(int lAxis, float fSpeed)
        {
            throw new NotImplementedException("The method or operation is not implemented.");
        }

        public override void Unchuck(string bstrOption)
        {
            throw new NotImplementedException("The method or operation is not implemented.");
        }

        public override void Unhold(string bstrOption)
        {
            throw new NotImplementedException("The method or operation is not implemented.");
        }

        /// <summary>
        /// Builds the list by scanning every key of the controller's static systemVariableMap and
        /// keeping those whose ParentObject is Robot; bstrOption is not consulted. The result is a
        /// string array boxed as object, and it is empty rather than null when no robot entries
        /// exist. A name listed here can still fail when read, because GetSystemVariableValue in
        /// CaoManagedProvVariable throws NotImplementedException for every robot-owned variable.
        /// </summary>
        public override object get_VariableNames(string bstrOption)
        {
            List<string> names = new List<string>();
            foreach (SystemVariableInfo varInfo in CaoManagedProvController.systemVariableMap.Keys)
            {
                if (varInfo.ParentObject == ParentObjectType.Robot)
                {
                    names.Add(varInfo.Name);
                }
            }

            return names.ToArray();
        }

        /// <summary>
        /// Ignores both name and option and returns a new CaoManagedProvVariable. The name checks,
        /// the Path and Overwrite parsing and the map lookups all happen in that variable's
        /// FinalInitialize, so an unregistered @ name is rejected there rather than here.
        /// </summary>
        protected override CaoManagedProvVariableBase CreateVariable(string name, string option)
        {
            return new CaoManagedProvVariable();
        }
    }
}
