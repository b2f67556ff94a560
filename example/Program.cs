/*
 * Dispatches on the first argument, handing the remaining arguments to that command's Run. An
 * unknown or missing command prints the usage line and exits with 1.
 */
using System;
using System.Linq;

namespace Example
{
    /// <summary>
    /// The host: plays the part of Unity's scenes and player loop for one screen a command.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            // An empty argument list becomes the empty command, which falls to the usage branch.
            string command = args.Length > 0 ? args[0] : string.Empty;
            string[] rest = args.Skip(1).ToArray();
            switch (command)
            {
                case "start": StartScene.Run(rest); break;
                case "signcheck": SignCheckScene.Run(rest); break;
                case "help": HelpScene.Run(rest); break;
                case "signinfo": SignInfoScene.Run(rest); break;
                case "recognition": RecognitionScene.Run(rest); break;
                case "language": LanguageScene.Run(rest); break;
                case "navigate": NavigateScene.Run(rest); break;
                case "mail": MailScene.Run(rest); break;
                case "banknote": BanknoteCommand.Run(rest); break;
                default:
                    Console.WriteLine("usage: start | signcheck <200|2000> <folder> | help <nominal> [dont-show] | "
                                      + "signinfo <sign-id> <tap...> | recognition <grant|deny|never> [settings] | "
                                      + "language <rus|eng|system> ... | navigate <tap...> | "
                                      + "mail <address> <subject> <body> | banknote <type>");
                    return 1;
            }
            // Exit code 0 means only that a known command was dispatched; a command that prints
            // its own usage still returns 0 here.
            return 0;
        }
    }
}
