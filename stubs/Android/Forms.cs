// Stand-in for Xamarin.Forms' Android platform set-up: Forms.Init makes a headless platform that
// runs the main-thread work on ActivityThread, runs animations to their end, keeps
// Application.Properties in a file in the app's folder, and gives plain values where a renderer
// would measure or name sizes and colours.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public static class Forms
    {
        public static void Init(Activity activity, Android.OS.Bundle bundle)
        {
            var thread = ActivityThread.CurrentActivityThread;
            Device.PlatformServices = new HeadlessPlatformServices(thread);
            Device.Info = new PhoneDeviceInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<SystemResourcesProvider>();
            DependencyService.RegisterSingleton<IDeserializer>(new PropertiesFile(Path.Combine(thread.DataDir, "PropertyStore.forms")));
        }

        class HeadlessPlatformServices : IPlatformServices
        {
            readonly ActivityThread _thread;

            public HeadlessPlatformServices(ActivityThread thread)
            {
                _thread = thread;
            }

            public bool IsInvokeRequired => Thread.CurrentThread != _thread.Thread;

            public string RuntimePlatform => Device.Android;

            /// <summary>
            /// Always Light in this stub, whereas Xamarin.Forms on Android follows the system's
            /// dark-mode setting.
            /// </summary>
            public OSAppTheme RequestedTheme => OSAppTheme.Light;

            public void BeginInvokeOnMainThread(Action action) => _thread.Post(action);

            /// <summary>
            /// Android's handler schedules the next tick only after the callback returns. This
            /// timer instead keeps firing at the interval, so ticks can queue up while the main
            /// thread is busy.
            /// </summary>
            public void StartTimer(TimeSpan interval, Func<bool> callback)
            {
                Timer timer = null;
                timer = new Timer(_ => _thread.Post(() =>
                {
                    if (!callback())
                        timer.Dispose();
                }), null, interval, interval);
            }

            public Ticker CreateTicker() => new MainThreadTicker(_thread);

            public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

            public string GetHash(string input) => GetMD5Hash(input);

            public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input)));

            /// <summary>
            /// Default, Micro, Small, Medium, Large, Body, Header, Title, Subtitle and Caption.
            /// </summary>
            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) =>
                new double[] { 14, 10, 14, 17, 22, 16, 14, 24, 16, 12 }[(int)size];

            public Color GetNamedColor(string name) => Color.Default;

            /// <summary>
            /// Every view measures 100 by 20 here, whatever the constraints, whereas the real
            /// platform asks the native view to measure itself.
            /// </summary>
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) =>
                new SizeRequest(new Size(100, 20));

            /// <summary>
            /// The browser is another program.
            /// </summary>
            public void OpenUriAction(Uri uri) => Console.WriteLine("open " + uri);

            /// <summary>
            /// Throws in this stub, whereas the real platform downloads the stream from the URI.
            /// </summary>
            public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException();

            public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();

            public void QuitApplication() => _thread.Quit();
        }

        /// <summary>
        /// Signals the running animations about sixty times a second on the main thread.
        /// </summary>
        class MainThreadTicker : Ticker
        {
            readonly ActivityThread _thread;
            Timer _timer;

            public MainThreadTicker(ActivityThread thread)
            {
                _thread = thread;
            }

            protected override void EnableTimer()
            {
                _timer = new Timer(_ => _thread.Post(() => SendSignals()), null, 0, 16);
            }

            protected override void DisableTimer()
            {
                _timer?.Dispose();
                _timer = null;
            }
        }

        class PhoneDeviceInfo : DeviceInfo
        {
            public override Size PixelScreenSize => new Size(1080, 1920);

            public override Size ScaledScreenSize => new Size(360, 640);

            public override double ScalingFactor => 3;
        }

        class SystemResourcesProvider : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }

        /// <summary>
        /// Application.Properties in one file; it is written before the save returns.
        /// </summary>
        class PropertiesFile : IDeserializer
        {
            readonly string _path;
            readonly DataContractSerializer _serializer = new DataContractSerializer(typeof(Dictionary<string, object>));

            public PropertiesFile(string path)
            {
                _path = path;
            }

            public Task<IDictionary<string, object>> DeserializePropertiesAsync()
            {
                if (!File.Exists(_path))
                    return Task.FromResult<IDictionary<string, object>>(null);
                using (var stream = File.OpenRead(_path))
                    return Task.FromResult((IDictionary<string, object>)_serializer.ReadObject(stream));
            }

            public Task SerializePropertiesAsync(IDictionary<string, object> properties)
            {
                lock (_serializer)
                {
                    using (var stream = File.Create(_path + ".tmp"))
                        _serializer.WriteObject(stream, new Dictionary<string, object>(properties));
                    File.Move(_path + ".tmp", _path, true);
                }
                return Task.CompletedTask;
            }
        }
    }
}
