namespace Mars.inPhoto.Core.CommandLine
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Text;

    /// <summary>
    /// Turns "/name" and "/name=value" arguments into the public properties of the parameters
    /// class (names compared without case; a bool switch is set by its name alone) and back.
    /// </summary>
    public static class CommandLineParser
    {
        public static T Parse<T>(IEnumerable<string> args) where T : new()
        {
            var parameters = new T();
            foreach (var arg in args.Where(a => !string.IsNullOrWhiteSpace(a)))
            {
                var text = arg.Trim();
                if (text[0] != '/' && text[0] != '-') continue;
                var separator = text.IndexOfAny(new[] { '=', ':' });
                var name = separator < 0 ? text.Substring(1) : text.Substring(1, separator - 1);
                var value = separator < 0 ? null : Unquote(text.Substring(separator + 1));
                var property = typeof(T).GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                if (property == null || !property.CanWrite) continue;
                if (property.PropertyType == typeof(bool))
                {
                    property.SetValue(parameters, value == null || !value.Equals("false", StringComparison.OrdinalIgnoreCase));
                }
                else if (property.PropertyType == typeof(string))
                {
                    property.SetValue(parameters, value ?? string.Empty);
                }
            }
            return parameters;
        }

        /// <summary>
        /// The arguments that parse back into the same parameters: set switches and non-empty values.
        /// </summary>
        public static string[] ToArguments<T>(T parameters)
        {
            var args = new List<string>();
            foreach (var property in typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                var value = property.GetValue(parameters);
                if (value is bool flag && flag) args.Add("/" + property.Name.ToLowerInvariant());
                else if (value is string text && text.Length > 0) args.Add("/" + property.Name.ToLowerInvariant() + "=" + text);
            }
            return args.ToArray();
        }

        /// <summary>
        /// Joins arguments into one command line, quoting those with spaces or quotes.
        /// </summary>
        public static string Join(IEnumerable<string> args) =>
            string.Join(" ", args.Select(a => a.IndexOfAny(new[] { ' ', '"' }) < 0 ? a : Quote(a)));

        private static string Quote(string arg)
        {
            var separator = arg.IndexOf('=');
            var prefix = separator < 0 ? string.Empty : arg.Substring(0, separator + 1);
            var value = separator < 0 ? arg : arg.Substring(separator + 1);
            return prefix + "\"" + value.Replace("\"", "\\\"") + "\"";
        }

        private static string Unquote(string value)
        {
            if (value.Length >= 2 && value[0] == '"' && value[value.Length - 1] == '"')
            {
                value = value.Substring(1, value.Length - 2);
            }
            return value.Replace("\\\"", "\"");
        }

        /// <summary>
        /// Splits one command line into arguments, keeping quoted parts together.
        /// </summary>
        public static string[] Split(string commandLine)
        {
            var args = new List<string>();
            var current = new StringBuilder();
            var quoted = false;
            for (var i = 0; i < commandLine.Length; i++)
            {
                var c = commandLine[i];
                if (c == '\\' && i + 1 < commandLine.Length && commandLine[i + 1] == '"')
                {
                    current.Append("\\\"");
                    i++;
                }
                else if (c == '"')
                {
                    quoted = !quoted;
                    current.Append(c);
                }
                else if (char.IsWhiteSpace(c) && !quoted)
                {
                    if (current.Length > 0) args.Add(current.ToString());
                    current.Clear();
                }
                else
                {
                    current.Append(c);
                }
            }
            if (current.Length > 0) args.Add(current.ToString());
            return args.ToArray();
        }
    }

    /// <summary>
    /// The parameters of this run, from the arguments the program was started with.
    /// </summary>
    public class CommandLineService<TParameters> : ICommandLineService<TParameters> where TParameters : new()
    {
        public CommandLineService(CommandLineArguments arguments)
        {
            CommandLine = CommandLineParser.Join(arguments.Args);
            Parameters = CommandLineParser.Parse<TParameters>(arguments.Args);
        }

        public TParameters Parameters { get; }
        public string CommandLine { get; }
    }

    /// <summary>
    /// The arguments of Main, as the container hands them on.
    /// </summary>
    public class CommandLineArguments
    {
        public CommandLineArguments(string[] args)
        {
            Args = args ?? new string[0];
        }

        public string[] Args { get; }
    }
}
