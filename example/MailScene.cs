using System;
using Assets.Resources.StringResources;
using Assets.Scripts;

namespace Example
{
    /// <summary>
    /// `mail &lt;address&gt; &lt;subject&gt; &lt;body&gt;`: the question sent through the Android mail plug-in, then
    /// the same question as a mailto link (the old way).
    /// </summary>
    public static class MailScene
    {
        public static void Run(string[] args)
        {
            if (args.Length < 2)
            {
                Console.WriteLine("usage: mail <address> <subject> <body>");
                return;
            }

            string body = args.Length > 2 ? args[2] : string.Empty;
            Console.WriteLine("Send by the mail plug-in:");
            Mail.SendMail(StringResourcesHelper.GetResource(StringResources.SendEmailAndroidNativeCaption), args[0], args[1], body);
            Console.WriteLine("Send by a mailto link:");
            Mail.EmailUs(args[0], args[1], body);
        }
    }
}
