/*
 * Constant English message texts, grouped under one static class so every caller shares the same
 * wording. Some are used as they stand, while others are composite format strings whose {0} and
 * {1} placeholders must be filled through string.Format before the text is shown.
 */
namespace CaoProv.Amazon.AWSS3.Configuration
{
    public static class ExceptionMessage
    {
        public const string UnexpectedError = "An unexpected error occurred. Please contact the administrator.";
        /// <summary>
        /// The {0} placeholder takes the parameter's name; used unformatted, the literal braces
        /// stay in the text.
        /// </summary>
        public const string ArgumentNull = "This Parameter is required. Parameter Name={0}";
        public const string WrongArgument = "Wrong argument specification.";
        public const string OutOfRange = "Argument out of range.";
        public const string NotFoundFileOrDirectory = "No such file or directory.";
        public const string AlreadyExistsFileOrDirectory = "The Path already exists.";
        public const string SameCopyFilePath = "'{0}' and '{1}' are the same file.";
        public const string SameCopyDirectoryPath = "'{0}' and '{1}' are the same Directory.";
        /// <summary>
        /// Argument order matters here: Format(text, "a/b", "a") gives "'a/b' is a subdirectory of
        /// 'a'".
        /// </summary>
        public const string SubDirectoryCopyFilePath = "'{0}' is a subdirectory of '{1}'";
        public const string InvalidFilePath = "Invalid file path is specified.";
        public const string NotSupportedFunction = "This function is not supported.";
        public const string NotFoundExecuteCommand = "{0} command is not supported";
        public const string WrongNumberOfArgument = "Wrong number of arguments.";
        public const string PathRootedError = "Must be an absolute path.";
        /// <summary>
        /// The verbatim literals hold no escapes, so they read the same as regular strings.
        /// </summary>
        public const string InvalidReservedDeviceName = @"The specified device name is invalid.";
        public const string InvalidWin32LongPath = @"Legacy win32 style path specified is invalid.";
        public const string InvalidUncPath = @"Unc path is invalid.";
        public const string InvalidClsidPath = @"The specified Path including CLSID  is invalid.";
    }
}
