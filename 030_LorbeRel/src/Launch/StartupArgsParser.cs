using System;
using CommandLine;
using LorbeRel.Core.Models.Payments;
using LorbeRel.Shared;

namespace LorbeRel.Launch
{
    public class StartupArgsParser
    {
        public StartupArgs Parse(params string[] args)
        {
            if (args.Length == 0)
            {
                return new StartupArgs();
            }

            if (StartsWithScheme(args))
            {
                return ParseScheme(args);
            }

            var result = GetParser().ParseArguments<StartupArgs>(args);
            if (result.Tag == ParserResultType.Parsed)
            {
                // Only a successful parse returns the bound values; errors fall back to an empty
                // instance.
                return (result as Parsed<StartupArgs>)?.Value;
            }
            return new StartupArgs();
        }

        public string GetHelpText(params string[] args)
        {
            var builder = CommandLine.Text.HelpText.AutoBuild(GetParser().ParseArguments<StartupArgs>(args));
            builder.Heading = "\r\nList of available LorbeRel commands:";
            builder.Copyright = string.Empty;

            string help = builder.ToString();
            // The text is cut before the first "--help" mention, which removes the library's help
            // entry and everything after it.
            return help.Substring(0, help.IndexOf("--help", StringComparison.InvariantCultureIgnoreCase));
        }

        private Parser GetParser()
        {
            // Unknown flags do not fail the parse, so an extra argument still lets the known ones
            // take effect.
            return new Parser(with => with.IgnoreUnknownArguments = true);
        }

        private static StartupArgs ParseScheme(string[] args)
        {
            // Matching ignores case and only checks the start, so query text after the path is
            // allowed.
            if (args[0].StartsWithIgnoringCase("lorberel://payment-success"))
            {
                return new StartupArgs { Payment = PaymentArg.Success };
            }

            if (args[0].StartsWithIgnoringCase("lorberel://payment-error"))
            {
                return new StartupArgs { Payment = PaymentArg.Error };
            }

            // Other scheme links carry no payment, and the launch strategy treats them as deep
            // links.
            return new StartupArgs { Payment = PaymentArg.None };
        }

        private static bool StartsWithScheme(string[] args)
        {
            return args[0].StartsWithIgnoringCase("lorberel://");
        }
    }
}
