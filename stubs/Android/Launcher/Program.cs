// Stand-in for Android's part of starting the app (what the launcher icon and the system do):
// makes the activity marked [Activity(MainLauncher = true)], calls OnCreate, runs the main-thread
// loop and prints the page shown each time it changes, with the alerts, toasts and so on the user
// would see. A few commands stand in for the user's fingers, one per argument, else one per line
// on standard input (the loop keeps running while it waits):
//   tap NAME|TEXT | type NAME TEXT | pick NAME N | scan TEXT | answer yes|no|TEXT | wait MS | show | page | quit
// (tap takes an x:Name, a toolbar item's name or a text shown, NAME@N or TEXT@N in list row N;
// at quit or the end of the commands the user leaves the app, and the process ends).
using System;
using System.Linq;
using System.Threading;

namespace AndroidHost
{
    public static class Program
    {
        private static bool s_Quit;

        public static int Main(string[] args)
        {
            Host.Print("[host] printer file: " + Host.PrinterFile);
            Host.Print("[host] app data: " + Host.AppDataFolder);
            try
            {
                Host.Start();
            }
            catch (Exception e)
            {
                Host.Print("[crash] " + e);
                return 1;
            }
            if (args.Length > 0)
            {
                foreach (string Command in args.TakeWhile(a => !s_Quit))
                {
                    Run(Command);
                    Host.RunUntilIdle(300);
                }
            }
            else
            {
                Thread Reader = new Thread(ReadCommands);
                Reader.IsBackground = true;
                Reader.Start();
                Host.RunUntil(() => s_Quit, int.MaxValue);
            }
            Host.Leave();
            // The app's own threads (timers, web calls) would keep the process up.
            Environment.Exit(0);
            return 0;
        }

        private static void ReadCommands()
        {
            string Line;
            while ((Line = Console.ReadLine()) != null)
            {
                string Command = Line;
                Host.Post(() => Run(Command));
            }
            Host.Post(() =>
            {
                Host.RunUntilIdle(300);
                s_Quit = true;
            });
        }

        private static void Run(string command)
        {
            string[] Parts = command.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (Parts.Length == 0)
            {
                return;
            }
            Host.Print("> " + command.Trim());
            try
            {
                switch (Parts[0])
                {
                    case "tap":
                        Host.Tap(command.Trim().Substring(4).Trim());
                        break;
                    case "scan":
                        Host.Scan(command.Trim().Substring(5).Trim());
                        break;
                    case "pick":
                        Host.Pick(Parts[1], int.Parse(Parts[2]));
                        break;
                    case "show":
                        Host.Show().ForEach(Host.Print);
                        break;
                    case "type":
                        Host.Type(Parts[1], Parts.Length > 2 ? Parts[2] : "");
                        break;
                    case "answer":
                        string Text = command.Trim().Substring(6).Trim();
                        if (Text == "yes" || Text == "no")
                        {
                            Host.Answer(Text == "yes");
                        }
                        else
                        {
                            Host.Answer(Text);
                        }
                        break;
                    case "wait":
                        Host.RunFor(int.Parse(Parts[1]));
                        break;
                    case "page":
                        Host.Print("[page] " + (Host.CurrentPage == null ? "(none)" : Host.CurrentPage.GetType().Name));
                        break;
                    case "quit":
                        s_Quit = true;
                        break;
                    default:
                        Host.Print("commands: tap NAME|TEXT | type NAME TEXT | pick NAME N | scan TEXT | answer yes|no|TEXT | wait MS | show | page | quit");
                        break;
                }
            }
            catch (Exception e)
            {
                Host.Print("[error] " + e);
            }
        }
    }
}
