// Stand-in for the phone, as a console program: launches the app and plays the actions a user types on stdin, printing the screen after each.
using System;
using System.Reflection;
using Android.Content;

namespace AndroidHost
{
    public static class Program
    {
        const string Usage = @"AndroidHost [--activity TYPE[, ASSEMBLY]] [--assembly PATH] [--intent ""[LINK] [key=value ...]""] [--device NAME] [--fresh] [--customer]
  --device NAME          the phone whose data the app finds (default: phone), kept beside the host in devices/NAME
  --fresh                wipe that phone's data first (the app was never installed)
  --customer             a customer's phone (the release build) instead of a company device
Actions (one a line on stdin):
  screen                 show the screen again
  tap TEXT               tap what shows TEXT (button first, link, list row, image name, tab...); TEXT#N the N-th of them
  type FIELD TEXT        type into the field named by its placeholder or label (quote a FIELD with spaces)
  write FIELD TEXT       type without pressing the keyboard's done key (what the app suggests shows)
  pick PICKER ITEM       choose ITEM in a picker
  toggle SWITCH          flip a switch or check box (named by its label)
  select ITEM            select a list item
  swipe left|right [TEXT]  swipe a finger across TEXT (a list row, a page, the carousel showing it), else a carousel or the middle of the screen
  drag ITEM to ITEM      hold a list row and drop it on another one
  pinch out|in [TEXT]    spread two fingers apart (zoom in) or pinch them together, over TEXT or the middle
  refresh                pull down to refresh
  back                   the back button
  open LINK              open a link (app link) from outside
  intent [LINK] k=v ...  hand the app an intent with extras (k=""a b"" for spaces), e.g. an opened notification
  callback METHOD VALUE  the Java side answers its last call METHOD through the callback it was handed
  sms TEXT               an SMS arrives (for the app waiting for one)
  sleep | resume         leave the app / come back
  offline | online       cut / give back the network
  quit";

        public static int Main(string[] args)
        {
            Type activity = null;
            Intent intent = null;
            string device = "phone";
            bool fresh = false, company = true;
            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--assembly":
                        Assembly.LoadFrom(args[++i]);
                        break;
                    case "--activity":
                        string name = args[++i];
                        activity = Type.GetType(name) ?? FindType(name) ?? throw new ArgumentException("No activity type " + name);
                        break;
                    case "--intent":
                        intent = Phone.ParseIntent(args[++i]);
                        break;
                    case "--device":
                        device = args[++i];
                        break;
                    case "--fresh":
                        fresh = true;
                        break;
                    case "--customer":
                        company = false;
                        break;
                    default:
                        Console.Error.WriteLine(Usage);
                        return 2;
                }
            }
            Console.OutputEncoding = System.Text.Encoding.UTF8;
            using (var phone = new Phone(activity, device, fresh, company))
            {
                phone.Launch(intent);
                Console.Write(phone.Report());
                Console.WriteLine("----");
                string line;
                while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
                {
                    if (line.Trim().Length == 0)
                        continue;
                    try
                    {
                        Console.Write(phone.Do(line));
                    }
                    catch (InvalidOperationException e)
                    {
                        Console.WriteLine("!! " + e.Message);
                    }
                    Console.WriteLine("----");
                }
            }
            return 0;
        }

        static Type FindType(string fullName)
        {
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                if (assembly.GetType(fullName) is Type type)
                    return type;
            return null;
        }
    }
}
