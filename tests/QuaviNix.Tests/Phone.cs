using System.Collections.Concurrent;
using System.Net;
using System.Reflection;
using Android.App;
using QuaviNix.ViewModels;
using QuaviNix.Views;
using Services;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace QuaviNix.Tests
{
    /// <summary>
    /// The phone the tests drive: the app started through MainActivity on the stand-in Android
    /// host, once per process, with the stand-in services reached through the proxy. Work on the
    /// app's objects runs on its main thread through Run.
    /// </summary>
    public sealed class Phone
    {
        public static readonly Phone Instance = new Phone();

        readonly ActivityThread _thread;
        readonly ConcurrentQueue<AlertArguments> _alerts = new ConcurrentQueue<AlertArguments>();
        Exception _crash;

        Phone()
        {
            Services = new StubServer(0, AppContext.BaseDirectory);
            HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + Services.Port);
            DataDir = Directory.CreateTempSubdirectory("quavinix-tests").FullName;
            _thread = new ActivityThread(DataDir);
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, alert) => _alerts.Enqueue(alert));
            new Thread(() =>
            {
                try
                {
                    _thread.Loop();
                }
                catch (Exception e)
                {
                    _crash = e;
                }
            }) { IsBackground = true }.Start();
            Run(() => _thread.LaunchMainActivity(Assembly.Load("QuaviNix.Droid")));
            WaitUntil(() => !ExchangeServiceConsumer.Instance.IsRatesBusy && !ExchangeServiceConsumer.Instance.IsHistoricalBusy, "the first prices");
        }

        public StubServer Services { get; private set; }

        public string DataDir { get; }

        public T Run<T>(Func<T> work)
        {
            if (Thread.CurrentThread == _thread.Thread)
                return work();
            var done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            _thread.Post(() =>
            {
                try
                {
                    done.SetResult(work());
                }
                catch (Exception e)
                {
                    done.SetException(e);
                }
            });
            if (!done.Task.Wait(TimeSpan.FromSeconds(30)))
                throw new TimeoutException(_crash?.ToString() ?? "the main thread did not answer");
            return done.Task.GetAwaiter().GetResult();
        }

        public void Run(Action work) => Run(() =>
        {
            work();
            return 0;
        });

        /// <summary>
        /// Waits until the condition holds on the main thread.
        /// </summary>
        public void WaitUntil(Func<bool> condition, string what)
        {
            var end = DateTime.UtcNow.AddSeconds(30);
            while (!Run(condition))
            {
                if (DateTime.UtcNow > end)
                    throw new TimeoutException("waited for " + what);
                Thread.Sleep(20);
            }
        }

        /// <summary>
        /// Waits for the alert with that title and answers it with its accept (true) or cancel
        /// button; alerts with other titles, such as those of a refresh that still runs, are
        /// dismissed.
        /// </summary>
        public AlertArguments Answer(bool accept, string title)
        {
            AlertArguments alert = null;
            WaitUntil(() =>
            {
                while (_alerts.TryDequeue(out alert))
                {
                    if (alert.Title == title)
                        return true;
                    alert.SetResult(false);
                }
                return false;
            }, "the alert " + title);
            alert.SetResult(accept);
            return alert;
        }

        /// <summary>
        /// Taps the toolbar item once it is enabled, as a user waits for it.
        /// </summary>
        public void Tap(Page page, string toolbarText)
        {
            WaitUntil(() => page.CanTap(toolbarText), toolbarText + " enabled");
            Run(() => page.Tap(toolbarText));
        }

        public void ForgetAlerts() => _alerts.Clear();

        public int AlertsWaiting => _alerts.Count;

        /// <summary>
        /// The stand-in services go down while the work runs and come back on the same port.
        /// </summary>
        public void WithServicesDown(Action work)
        {
            int port = Services.Port;
            Services.Dispose();
            try
            {
                work();
            }
            finally
            {
                Services = new StubServer(port, AppContext.BaseDirectory);
            }
        }

        /// <summary>
        /// Chooses the side menu item with that title and returns the page then on screen.
        /// </summary>
        public Page Open(string menuTitle)
        {
            Run(() =>
            {
                var menu = (MainPageMDPMaster)((FlyoutPage)Application.Current.MainPage).Flyout;
                menu.ListView.SelectedItem = ((IEnumerable<MainPageMDPMenuItem>)menu.ListView.ItemsSource).Single(item => item.Title == menuTitle);
            });
            return Top;
        }

        /// <summary>
        /// Opens the section at its first page, as the back button would.
        /// </summary>
        public Page Home(string menuTitle)
        {
            Run(() =>
            {
                while (Application.Current.MainPage.Navigation.ModalStack.Count > 0)
                    Application.Current.MainPage.Navigation.PopModalAsync();
            });
            Open(menuTitle);
            Run(() => ((NavigationPage)((FlyoutPage)Application.Current.MainPage).Detail).PopToRootAsync());
            return Top;
        }

        /// <summary>
        /// What the work prints, as the stand-ins for the browser, clipboard and share sheet do.
        /// </summary>
        public string Printed(Action work)
        {
            var output = new StringWriter();
            var console = Console.Out;
            Console.SetOut(output);
            try
            {
                work();
            }
            finally
            {
                Console.SetOut(console);
            }
            return output.ToString();
        }

        /// <summary>
        /// The page a phone would show: the top modal page, else the current page of the open
        /// section, through its tabs.
        /// </summary>
        public Page Top => Run(() =>
        {
            var main = (FlyoutPage)Application.Current.MainPage;
            Page page = main.Navigation.ModalStack.LastOrDefault() ?? ((NavigationPage)main.Detail).CurrentPage;
            return page is TabbedPage tabs ? tabs.CurrentPage : page;
        });
    }
}
