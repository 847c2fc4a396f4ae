// Stand-in for FluentCommandLineParser (Fclp, not served here): options with a short and a long
// name and a description, parsed into the arguments object; help text and its callback; errors.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text;

namespace Fclp
{
    public interface ICommandLineOption
    {
        char ShortName { get; }
        string LongName { get; }
        string Description { get; }
        bool TakesValue { get; }
        void Bind(object target, string value);
    }

    public interface ICommandLineParserResult
    {
        bool HasErrors { get; }
        bool HelpCalled { get; }
        string ErrorText { get; }
    }

    public class FluentCommandLineParser<T> where T : class, new()
    {
        private readonly List<ICommandLineOption> options = new List<ICommandLineOption>();

        public T Object { get; } = new T();
        public IEnumerable<ICommandLineOption> Options => options;
        public HelpOption HelpOption { get; private set; } = new HelpOption(new string[0]);

        public CommandLineOption<TProperty> Setup<TProperty>(Expression<Func<T, TProperty>> property)
        {
            var option = new CommandLineOption<TProperty>((PropertyInfo)((MemberExpression)property.Body).Member);
            options.Add(option);
            return option;
        }

        public HelpOption SetupHelp(params string[] names)
        {
            return HelpOption = new HelpOption(names);
        }

        public ICommandLineParserResult Parse(string[] args)
        {
            var result = new ParserResult();
            for (int i = 0; i < args.Length; i++)
            {
                var name = args[i].TrimStart('-', '/');
                if (HelpOption.Names.Contains(name))
                {
                    result.HelpCalled = true;
                    HelpOption.ShowHelp(options);
                    continue;
                }
                var option = options.FirstOrDefault(o => args[i].StartsWith("--") ? o.LongName == name : name.Length == 1 && o.ShortName == name[0]);
                if (option == null)
                    continue;
                string value = null;
                if (option.TakesValue)
                {
                    // Only a value in the next argument is read. The real Fclp also accepts a
                    // value joined to the name, as in --name=value or --name:value. This stub
                    // matches no option for that form and skips it.
                    if (i + 1 >= args.Length || args[i + 1].StartsWith("-"))
                    {
                        result.Errors.Add("Option '" + args[i] + "' expects a value");
                        continue;
                    }
                    value = args[++i];
                }
                try
                {
                    option.Bind(Object, value);
                }
                catch (FormatException)
                {
                    result.Errors.Add("Option '" + args[i] + "' has an invalid value '" + value + "'");
                }
            }
            return result;
        }

        private class ParserResult : ICommandLineParserResult
        {
            public readonly List<string> Errors = new List<string>();
            public bool HasErrors => Errors.Count > 0;
            public bool HelpCalled { get; set; }
            public string ErrorText => string.Join(Environment.NewLine, Errors);
        }
    }

    public class CommandLineOption<TProperty> : ICommandLineOption
    {
        private readonly PropertyInfo property;

        public CommandLineOption(PropertyInfo property)
        {
            this.property = property;
        }

        public char ShortName { get; private set; }
        public string LongName { get; private set; }
        public string Description { get; private set; }
        public bool TakesValue => typeof(TProperty) != typeof(bool);

        public CommandLineOption<TProperty> As(char shortName, string longName)
        {
            ShortName = shortName;
            LongName = longName;
            return this;
        }

        public CommandLineOption<TProperty> WithDescription(string description)
        {
            Description = description;
            return this;
        }

        public void Bind(object target, string value)
        {
            // The value is converted with Convert.ChangeType, so an enum or list property, which
            // the real Fclp parses, throws InvalidCastException here. Parse does not catch that
            // exception.
            property.SetValue(target, value == null ? (object)true : Convert.ChangeType(value, typeof(TProperty)));
        }
    }

    public class HelpOption
    {
        private Action<string> callback = text => { };

        public HelpOption(string[] names)
        {
            Names = names;
        }

        public string[] Names { get; }

        public HelpOption Callback(Action<string> callback)
        {
            this.callback = callback;
            return this;
        }

        public void ShowHelp(IEnumerable<ICommandLineOption> options)
        {
            var text = new StringBuilder();
            foreach (var option in options)
                text.AppendLine("\t-" + option.ShortName + ", --" + option.LongName + "\t" + option.Description);
            callback(text.ToString());
        }
    }
}
