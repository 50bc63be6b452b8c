// The phone stand-in: does Android's part and no more. It starts the app's MainActivity as Android
// would, shows the screen as text after each step, and takes one command a line from standard
// input (see Phone.Help). DALDAREX_API points the app at the backend; DEVICE_DATA is the phone's
// storage.
using System;
using Xamarin.Forms.Platform.Android;

namespace Phone
{
    public static class Program
    {
        public static int Main()
        {
            Console.WriteLine($"backend: {Environment.GetEnvironmentVariable("DALDAREX_API") ?? "(none set)"}");
            var phone = new Phone();
            phone.Start();
            phone.Print(null);

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                {
                    continue;
                }
                Console.WriteLine("> " + line);
                if (line == "quit")
                {
                    break;
                }
                string message;
                try
                {
                    message = phone.Run(line);
                }
                catch (Exception e)
                {
                    message = "failed: " + (e.InnerException ?? e).Message;
                }
                phone.Print(message);
            }
            Console.Out.Flush();
            Environment.Exit(0);
            return 0;
        }
    }
}
