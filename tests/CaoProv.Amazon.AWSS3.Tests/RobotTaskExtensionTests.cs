/*
 * Checks that the controller refuses AddRobot, AddTask and AddExtension. It also checks that
 * robot, task and extension objects each list only the system variables registered for their own
 * ParentObjectType.
 */
using System;
using Xunit;

namespace CaoProv.Amazon.AWSS3.Tests
{
    public class RobotTaskExtensionTests
    {
        [Fact]
        public void RobotTaskAndExtension_RefuseInitialisingAndListOnlyTheirOwnVariables()
        {
            var controller = S3Fixture.Connect();
            Assert.Throws<NotImplementedException>(() => controller.AddRobot("Robot", ""));
            Assert.Throws<NotImplementedException>(() => controller.AddTask("Task", ""));
            Assert.Throws<NotImplementedException>(() => controller.AddExtension("Extension", ""));

            var added = new[]
            {
                new SystemVariableInfo(ParentObjectType.Robot, "@ROBOT"),
                new SystemVariableInfo(ParentObjectType.Task, "@TASK"),
                new SystemVariableInfo(ParentObjectType.Extension, "@EXTENSION"),
            };
            // systemVariableMap is static and shared, so the added entries are removed in finally
            // even if an assertion fails, which leaves the original map to other tests.
            try
            {
                foreach (var info in added)
                {
                    CaoManagedProvController.systemVariableMap.Add(info, false);
                }
                // The objects are built directly, because the controller refuses to add them.
                Assert.Equal(new[] { "@ROBOT" }, (string[])new CaoManagedProvRobot().get_VariableNames(""));
                Assert.Equal(new[] { "@TASK" }, (string[])new CaoManagedProvTask().get_VariableNames(""));
                Assert.Equal(new[] { "@EXTENSION" }, (string[])new CaoManagedProvExtension().get_VariableNames(""));
            }
            finally
            {
                foreach (var info in added)
                {
                    CaoManagedProvController.systemVariableMap.Remove(info);
                }
            }
        }
    }
}
