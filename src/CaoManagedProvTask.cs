/*
 * Task-level object of the provider that, like the robot class, only lists and creates variables;
 * its start, stop, delete, identity, file name, help and execute members throw
 * NotImplementedException. Listing filters the controller's shared systemVariableMap to task
 * entries, and creation hands back a CaoManagedProvVariable that resolves itself against the same
 * maps.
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


    [ComVisible(false), Serializable]
    public class CaoManagedProvTask : CaoManagedProvTaskBase
    {
        public CaoManagedProvTask()
            : base()
        {
        }


        protected override void FinalInitialize(string bstrName, string bstrOption, CaoManagedProvBase parent)
        {
            throw new NotImplementedException("The method or operation is not implemented.");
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

        public override void Delete(string bstrOption)
        {
            throw new NotImplementedException("The method or operation is not implemented.");
        }

        protected override object FinalExecute(string bstrCommand, object vntParam)
        {
            throw new NotImplementedException("The method or operation is not implemented.");
        }

        public override string FileName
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

        public override void Start(int lMode, string bstrOption)
        {
            throw new NotImplementedException("The method or operation is not implemented.");
        }

        public override void Stop(int lMode, string bstrOption)
        {
            throw new NotImplementedException("The method or operation is not implemented.");
        }

        /// <summary>
        /// Keeps only the map keys whose ParentObject is Task and returns their names as a boxed
        /// string array, which is empty when none match. Reading any of these names later throws,
        /// because the variable class returns system values only for controller-owned variables.
        /// </summary>
        public override object get_VariableNames(string bstrOption)
        {
            List<string> names = new List<string>();
            foreach (SystemVariableInfo varInfo in CaoManagedProvController.systemVariableMap.Keys)
            {
                if (varInfo.ParentObject == ParentObjectType.Task)
                {
                    names.Add(varInfo.Name);
                }
            }

            return names.ToArray();
        }
        /// <summary>
        /// Ignores name and option and returns a new variable, so every validation step, such as
        /// rejecting an unregistered @ name, happens in CaoManagedProvVariable.FinalInitialize.
        /// </summary>
        protected override CaoManagedProvVariableBase CreateVariable(string name, string option)
        {
            return new CaoManagedProvVariable();
        }
    }
}
