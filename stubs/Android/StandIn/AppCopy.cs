// Part of the console screen, for tests: each Screen.Start loads a fresh copy of the app (the
// app's assemblies, Xamarin.Forms and the stand-ins) in an assembly load context of its own, so
// that starting the app again begins with nothing left of the last run, as a new process on a
// device would; the device folder, on disk, stays.
using System;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Runtime.Loader;

namespace Android.StandIn
{
    internal sealed class AppCopy
    {
        private readonly Loader loader;
        private readonly Type screen;
        private readonly Type activity;

        public AppCopy(Type activityType)
        {
            loader = new Loader(Path.GetDirectoryName(activityType.Assembly.Location));
            activity = loader.LoadFromAssemblyPath(activityType.Assembly.Location).GetType(activityType.FullName, true);
            var standIn = loader.LoadFromAssemblyName(typeof(Screen).Assembly.GetName());
            screen = standIn.GetType(typeof(Screen).FullName, true);
            var device = standIn.GetType(typeof(StandInDevice).FullName, true);
            device.GetProperty(nameof(StandInDevice.Folder)).SetValue(null, StandInDevice.Folder);
            device.GetProperty(nameof(StandInDevice.SdkInt)).SetValue(null, StandInDevice.SdkInt);
            screen.GetProperty(nameof(Screen.Settle)).SetValue(null, Screen.Settle);
            screen.GetProperty(nameof(Screen.IdleTimeout)).SetValue(null, Screen.IdleTimeout);
        }

        public string Start()
        {
            return (string)Call(nameof(Screen.Start), activity);
        }

        public object Call(string method, params object[] arguments)
        {
            try
            {
                return screen.GetMethod(method).Invoke(null, arguments);
            }
            catch (TargetInvocationException e)
            {
                if (e.InnerException.GetType().FullName == typeof(CommandException).FullName)
                {
                    throw new CommandException(e.InnerException.Message);
                }
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        public object Get(string property)
        {
            return screen.GetProperty(property).GetValue(null);
        }

        public void Stop()
        {
            Call(nameof(Screen.Stop));
            loader.Unload();
        }

        /// <summary>Loads the app's own assemblies from its folder; the .NET framework's are shared.</summary>
        private sealed class Loader : AssemblyLoadContext
        {
            private readonly string folder;

            public Loader(string folder)
                : base("app", isCollectible: true)
            {
                this.folder = folder;
            }

            protected override Assembly Load(AssemblyName name)
            {
                var path = Path.Combine(folder, name.Name + ".dll");
                var framework = Path.Combine(RuntimeEnvironment.GetRuntimeDirectory(), name.Name + ".dll");
                return File.Exists(path) && !File.Exists(framework) ? LoadFromAssemblyPath(path) : null;
            }
        }
    }
}
