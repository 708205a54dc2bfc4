namespace CaoProv.Amazon.AWSS3
{
    using ORiN2.ManagedCaoProvBase;
    using System;
    using System.Runtime.InteropServices;


    /// <summary>
    /// Extension object of the provider. Only the variable-name list and variable creation return
    /// results; the other members throw NotImplementedException.
    /// </summary>
    [ComVisible(false), Serializable]
    public class CaoManagedProvExtension : CaoManagedProvExtensionBase
    {
        public CaoManagedProvExtension()
            : base()
        {
        }


        /// <summary>
        /// This always throws, so AddExtension on the controller always fails with
        /// NotImplementedException.
        /// </summary>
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

        protected override object FinalExecute(string bstrCommand, object vntParam)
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

        /// <summary>
        /// Same filtering as the robot listing, keyed on ParentObjectType.Extension.
        /// </summary>
        public override object get_VariableNames(string bstrOption)
        {
            // The list is read from the controller's static system-variable map, filtered by
            // ParentObjectType.Extension. It works on an instance that was never initialised.
            return CaoManagedProvController.GetSystemVariableNames(ParentObjectType.Extension);
        }

        protected override CaoManagedProvVariableBase CreateVariable(string name, string option)
        {
            // The name and option are ignored, and each call returns a new variable.
            return new CaoManagedProvVariable();
        }
    }
}
