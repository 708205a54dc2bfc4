/*
 * Installer hooks that register the controller class with the provider base when an install
 * commits, and unregister it on rollback or uninstall.
 */
namespace CaoProv.Amazon.AWSS3
{
    using ORiN2.ManagedCaoProvBase;
    using System.Collections;
    using System.ComponentModel;
    using System.Configuration.Install;
    using System.Runtime.CompilerServices;
    using System.Runtime.Remoting;


    /// <summary>
    /// RunInstaller(true) lets installer tools such as installutil discover and run this class.
    /// </summary>
    [RunInstaller(true)]
    public class ProviderInstaller : Installer
    {
        public override void Commit(IDictionary stateSaver)
        {
            CaoManagedProvController.RegisterFunction(typeof(CaoManagedProvController));
        }

        public override void Rollback(IDictionary savedState)
        {
            CaoManagedProvController.UnregisterFunction(typeof(CaoManagedProvController));
        }

        public override void Uninstall(IDictionary savedState)
        {
            CaoManagedProvController.UnregisterFunction(typeof(CaoManagedProvController));
        }
    }
}
