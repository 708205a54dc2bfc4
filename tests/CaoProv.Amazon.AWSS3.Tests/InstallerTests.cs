/*
 * Checks that ProviderInstaller.Commit adds CaoManagedProvController to the static
 * CaoManagedProvControllerBase.RegisteredTypes, and that both Rollback and Uninstall take it off
 * again. The second Commit registers it anew so that Uninstall has an entry to remove.
 */
using System.Collections;
using ORiN2.ManagedCaoProvBase;
using Xunit;

namespace CaoProv.Amazon.AWSS3.Tests
{
    public class InstallerTests
    {
        [Fact]
        public void Installer_RegistersAndUnregistersTheController()
        {
            var installer = new ProviderInstaller();

            installer.Commit(new Hashtable());
            Assert.Contains(typeof(CaoManagedProvController), CaoManagedProvControllerBase.RegisteredTypes);
            installer.Rollback(new Hashtable());
            Assert.DoesNotContain(typeof(CaoManagedProvController), CaoManagedProvControllerBase.RegisteredTypes);

            installer.Commit(new Hashtable());
            installer.Uninstall(new Hashtable());
            Assert.DoesNotContain(typeof(CaoManagedProvController), CaoManagedProvControllerBase.RegisteredTypes);
        }
    }
}
