/*
 * Parses the first argument as a BanknoteTypes member and prints its display name and whether its
 * sign can be checked; a missing or unparsable argument lists all member names instead.
 */
using System;
using Assets.Banknotes;
using Banknotes;

namespace Example
{
    /// <summary>
    /// `banknote &lt;type&gt;`: the type's name and whether its sign can be checked.
    /// </summary>
    public static class BanknoteCommand
    {
        public static void Run(string[] args)
        {
            // Parsing is case-sensitive and also accepts a numeric string.
            if (args.Length == 0 || !Enum.TryParse(args[0], out BanknoteTypes type))
            {
                Console.WriteLine("Unknown banknote type; one of: " + string.Join(", ", Enum.GetNames(typeof(BanknoteTypes))));
                return;
            }

            Console.WriteLine("Name: " + BanknoteTypeToTextConverter.GetBanknoteTypeName(type));
            Console.WriteLine("Sign check available: " + (BanknoteTypeCheckSignAvailable.CheckSignAvailable(type) ? "yes" : "no"));
        }
    }
}
