/*
 * Rewrites the config file beside TraceEx's assembly to check that TraceEx.setTraceSettings adds a
 * trace listener only when TraceOutput is true. With the listener in place, a failing Execute
 * writes both an error line and an executed line to the configured file. The original config text
 * and the listener count are restored in finally, before the log is read.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace CaoProv.Amazon.AWSS3.Tests
{
    public class TraceTests
    {
        [Fact]
        public void TraceLines_GoToTheConfiguredFileOnlyWhenTraceOutputIsTrue()
        {
            var controller = S3Fixture.Connect();
            string config = typeof(TraceEx).Assembly.Location + ".config";
            string original = File.ReadAllText(config);
            string log = Path.Combine(Path.GetDirectoryName(config), "trace-test.txt");
            File.Delete(log);
            // The count is taken first so that any listener setTraceSettings adds can be seen and
            // later removed by index.
            int listeners = Trace.Listeners.Count;
            try
            {
                // With the TraceOutput entry removed, no listener is added.
                File.WriteAllText(config, original.Replace("<add key=\"TraceOutput\" value=\"false\" />", ""));
                TraceEx.setTraceSettings();
                Assert.Equal(listeners, Trace.Listeners.Count);
                // Changing the log name alone adds no listener while TraceOutput is false.
                File.WriteAllText(config, original.Replace("AmazonS3Log.txt", "trace-test.txt"));
                TraceEx.setTraceSettings();
                Assert.Equal(listeners, Trace.Listeners.Count);

                File.WriteAllText(config, original.Replace("AmazonS3Log.txt", "trace-test.txt").Replace("\"false\"", "\"true\""));
                TraceEx.setTraceSettings();
                // LIST is unknown, so Execute fails and writes to the log.
                Assert.Throws<NotSupportedException>(() => controller.Execute("LIST", null));
            }
            finally
            {
                // Listeners added here are disposed and removed, bringing the count back to what
                // it was before the test.
                while (Trace.Listeners.Count > listeners)
                {
                    Trace.Listeners[listeners].Dispose();
                    Trace.Listeners.RemoveAt(listeners);
                }
                File.WriteAllText(config, original);
            }

            string[] lines = File.ReadAllLines(log);
            Assert.Contains(lines, line => line.Contains("CaoManagedProvController#FinalExecute") && line.Contains("Error") && line.Contains("LIST command is not supported"));
            // FinalExecute writes the executed line even though the command failed.
            Assert.Contains(lines, line => line.Contains("CaoManagedProvController#FinalExecute") && line.Contains("TokuiInfo") && line.Contains("command was executed."));
        }
    }
}
