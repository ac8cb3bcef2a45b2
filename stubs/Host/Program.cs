// Stand-in for the phone. It starts the activity that the app marks MainLauncher with no saved
// state, runs the main thread, prints the pages that appear and the alerts, and answers an alert
// from standard input ("y" accepts). When standard input ends or on Ctrl+C it stops the activity:
// the app sleeps and its properties are written before the program ends.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Reflection;
using System.Threading;
using Android.App;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Host
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var dataDir = args.Length > 0 ? args[0] : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".quavinix");
            Directory.CreateDirectory(dataDir);
            var thread = new ActivityThread(dataDir);
            var alerts = new ConcurrentQueue<AlertArguments>();
            Activity activity = null;

            MessagingCenter.Subscribe<Page, AlertArguments>(thread, Page.AlertSignalName, (page, alert) =>
            {
                Console.WriteLine("alert: " + alert.Title + ": " + alert.Message + " [" + alert.Accept + (alert.Accept == null ? "" : "/") + alert.Cancel + "]");
                alerts.Enqueue(alert);
            });
            thread.Post(() =>
            {
                activity = thread.LaunchMainActivity(Assembly.Load("QuaviNix.Droid"));
                Xamarin.Forms.Application.Current.PageAppearing += (sender, page) => Console.WriteLine("page: " + page.Title);
            });

            int stopping = 0;
            Action stop = () =>
            {
                if (Interlocked.Exchange(ref stopping, 1) == 0)
                    thread.Post(() =>
                    {
                        activity?.PerformStop();
                        thread.Quit();
                    });
            };
            Console.CancelKeyPress += (sender, e) =>
            {
                e.Cancel = true;
                stop();
            };
            new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    if (alerts.TryDequeue(out var alert))
                        alert.SetResult(line.Trim() == "y");
                }
                stop();
            }) { IsBackground = true }.Start();

            thread.Loop();
        }
    }
}
