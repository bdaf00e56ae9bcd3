// Stand-in for the Xamarin.Forms Android platform services: the main thread (the stand-in's main
// loop), timers, the app's assemblies (where [assembly: Dependency] registrations are found), font
// sizes, hashes, the app's isolated store (under the app's files folder), opening a URI (shown on
// the screen) and quitting.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.StandIn;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    internal sealed class PlatformServices : IPlatformServices
    {
        private readonly MainLoop loop;
        private readonly Assembly[] assemblies;
        private readonly HashSet<Timer> timers = new HashSet<Timer>();

        public PlatformServices(MainLoop loop, Assembly appAssembly)
        {
            this.loop = loop;
            assemblies = AppAssemblies(appAssembly);
        }

        public bool IsInvokeRequired
        {
            get { return !loop.IsMainThread; }
        }

        public OSAppTheme RequestedTheme
        {
            // This is always light, whatever the device's night mode, which the Android platform
            // reads.
            get { return OSAppTheme.Light; }
        }

        public string RuntimePlatform
        {
            get { return Device.Android; }
        }

        /// <summary>The app's assembly, those it references (the shared app among them) and those loaded.</summary>
        public static Assembly[] AppAssemblies(Assembly appAssembly)
        {
            var found = new List<Assembly> { appAssembly };
            foreach (var name in appAssembly.GetReferencedAssemblies())
            {
                try
                {
                    found.Add(Assembly.Load(name));
                }
                catch (IOException)
                {
                }
            }
            return found.Concat(AppDomain.CurrentDomain.GetAssemblies()).Distinct().ToArray();
        }

        public void BeginInvokeOnMainThread(Action action)
        {
            loop.Enqueue(action);
        }

        public Ticker CreateTicker()
        {
            return new LoopTicker(loop);
        }

        public Assembly[] GetAssemblies()
        {
            return assemblies;
        }

        public string GetHash(string input)
        {
            return Hex(SHA256.HashData(Encoding.UTF8.GetBytes(input)));
        }

        public string GetMD5Hash(string input)
        {
            return Hex(MD5.HashData(Encoding.UTF8.GetBytes(input)));
        }

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 12;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                case NamedSize.Header: return 19;
                case NamedSize.Title: return 24;
                case NamedSize.Subtitle: return 16;
                case NamedSize.Caption: return 12;
                default: return 14;
            }
        }

        public Color GetNamedColor(string name)
        {
            return Color.Default;
        }

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            using (var client = new HttpClient())
            {
                var response = await client.GetAsync(uri, cancellationToken);
                return await response.Content.ReadAsStreamAsync();
            }
        }

        public IIsolatedStorageFile GetUserStoreForApplication()
        {
            return new IsolatedStore(Path.Combine(StandInDevice.FilesDir, ".isolated"));
        }

        public void OpenUriAction(Uri uri)
        {
            // The URI is only noted on the screen; on Android the platform starts an activity to
            // view it.
            Screen.Note("Opened: " + uri);
        }

        /// <summary>Calls back on the main thread after each interval while the callback says true.</summary>
        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ =>
            {
                if (loop.IsStopped)
                {
                    Stop(timer);
                    return;
                }
                loop.Enqueue(() =>
                {
                    if (!callback())
                    {
                        Stop(timer);
                    }
                });
            }, null, Timeout.InfiniteTimeSpan, interval);
            lock (timers)
            {
                timers.Add(timer);
            }
            timer.Change(interval, interval);
        }

        private void Stop(Timer timer)
        {
            timer.Dispose();
            lock (timers)
            {
                timers.Remove(timer);
            }
        }

        public void QuitApplication()
        {
            Screen.EndProgram("the application quit");
        }

        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            // This gives a fixed 100 by 40 for any view and any constraints, where the platform
            // measures the native view.
            return new SizeRequest(new Size(100, 40));
        }

        private static string Hex(byte[] bytes)
        {
            return string.Concat(bytes.Select(b => b.ToString("x2")));
        }

        /// <summary>Animation frames: each tick moves the animations on by a quarter second, so they end at once.</summary>
        private sealed class LoopTicker : Ticker
        {
            private readonly MainLoop loop;
            private Timer timer;
            private long time;

            public LoopTicker(MainLoop loop)
            {
                this.loop = loop;
            }

            protected override void EnableTimer()
            {
                // Every 16 ms of wall time, the animations see 250 ms pass. So a 1000 ms animation
                // ends after four ticks, about 64 ms, and a 250 ms one ends on its first tick.
                // Android's ticker passes the real elapsed time.
                timer = new Timer(_ => loop.Enqueue(() => SendSignals(time += 250)), null, 16, 16);
            }

            protected override void DisableTimer()
            {
                timer?.Dispose();
                timer = null;
            }
        }

        private sealed class IsolatedStore : IIsolatedStorageFile
        {
            private readonly string root;

            public IsolatedStore(string root)
            {
                this.root = root;
                Directory.CreateDirectory(root);
            }

            public Task CreateDirectoryAsync(string path)
            {
                Directory.CreateDirectory(Path.Combine(root, path));
                return Task.CompletedTask;
            }

            public Task<bool> GetDirectoryExistsAsync(string path)
            {
                return Task.FromResult(Directory.Exists(Path.Combine(root, path)));
            }

            public Task<bool> GetFileExistsAsync(string path)
            {
                return Task.FromResult(File.Exists(Path.Combine(root, path)));
            }

            public Task<DateTimeOffset> GetLastWriteTimeAsync(string path)
            {
                return Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Path.Combine(root, path))));
            }

            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access)
            {
                return Task.FromResult<Stream>(new FileStream(Path.Combine(root, path), mode, access));
            }

            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share)
            {
                return Task.FromResult<Stream>(new FileStream(Path.Combine(root, path), mode, access, share));
            }
        }
    }
}
