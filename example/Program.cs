using System;
using CaoProv.Amazon.AWSS3;

namespace Example
{
    /// <summary>
    /// Does the CAO host's part: connects a controller to the bucket, prints its variables,
    /// uploads a local file or folder to "/", lists "/", and downloads "/" into a local folder.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            // Exactly three arguments are required. Exit code 2 means a usage error, 1 means any
            // exception, and 0 means success.
            if (args.Length != 3)
            {
                Console.Error.WriteLine("usage: Example.exe <controller options> <local file or folder> <local download folder>");
                return 2;
            }
            try
            {
                var controller = new CaoManagedProvController();
                // The controller is named "S3", args[0] is its whole option string, and it has no
                // parent.
                controller.Initialize("S3", args[0], null);
                // get_VariableNames returns object, so it is cast to string[].
                foreach (string name in (string[])controller.get_VariableNames(""))
                {
                    Console.WriteLine("{0} = {1}", name, controller.AddVariable(name, "").Value);
                }

                // The third parameter true lets existing objects be overwritten. The tests show
                // that false keeps them.
                controller.Execute("UPLOAD", new object[] { args[1], "/", true });
                Console.WriteLine("Uploaded {0} to /", args[1]);

                var root = controller.AddFile("root", "FileName=/");
                Console.WriteLine("FileNames of /:");
                foreach (string name in (string[])root.get_FileNames(""))
                {
                    Console.WriteLine("  " + name);
                }

                // The same flag applies when writing local files.
                controller.Execute("DOWNLOAD", new object[] { "/", args[2], true });
                Console.WriteLine("Downloaded / to {0}", args[2]);
                return 0;
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex);
                return 1;
            }
        }
    }
}
