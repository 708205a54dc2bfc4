namespace CaoProv.Amazon.AWSS3
{
    using ORiN2.ManagedCaoProvBase;
    using System;
    using System.Runtime.InteropServices;


    /// <summary>
    /// File object of the provider. S3CaoFile implements the file members; the members here
    /// throw NotImplementedException.
    /// </summary>
    [ComVisible(false), Serializable]
    public abstract class CaoManagedProvFile : CaoManagedProvFileBase
    {
        public CaoManagedProvFile()
            : base()
        {
        }

        protected override void DisposeManagedObjects()
        {
        }

        protected override void DisposeUnmanagedObjects()
        {
        }

        /// <summary>
        /// Any file command throws unless a derived class overrides FinalExecute.
        /// </summary>
        protected override object FinalExecute(string bstrCommand, object vntParam)
        {
            throw new NotImplementedException("The method or operation is not implemented.");
        }

        public override string Help
        {
            get
            {
                // Help throws in the same way unless it is overridden.
                throw new NotImplementedException("The method or operation is not implemented.");
            }
        }
    }
}
