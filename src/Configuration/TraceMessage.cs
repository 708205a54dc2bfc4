/*
 * Constant trace texts whose {0} placeholder takes a command name or its parameters.
 */
namespace CaoProv.Amazon.AWSS3.Configuration
{
    public static class TraceMessage
    {
        public const string CommandExecuted = "{0} command was executed.";
        public const string CommandOption = "Comand Parameter = [{0}]";
    }
}
