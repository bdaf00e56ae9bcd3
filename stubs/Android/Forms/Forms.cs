// Stand-in for the Xamarin.Forms Android platform's Forms.Init: sets Device.PlatformServices to
// the stand-in's platform services (main thread, timers, assemblies, ...), Device.Info and the
// idiom, registers the system resources that Application's constructor asks for, and routes the
// alerts, action sheets and prompts that pages display to the console screen.
using Android.Content;
using Android.OS;
using Android.StandIn;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public static class Forms
    {
        private static bool initialized;

        public static void Init(Context activity, Bundle bundle)
        {
            Device.PlatformServices = new PlatformServices(Screen.Loop, activity.GetType().Assembly);
            Device.Info = new ScreenInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            if (!initialized)
            {
                DependencyService.Register<ISystemResourcesProvider, SystemResources>();
            }
            FormsDialog.Subscribe();
            initialized = true;
        }

        private sealed class ScreenInfo : DeviceInfo
        {
            public override Size PixelScreenSize
            {
                get { return new Size(1080, 1920); }
            }

            public override Size ScaledScreenSize
            {
                get { return new Size(360, 640); }
            }

            public override double ScalingFactor
            {
                get { return 3; }
            }
        }

        private sealed class SystemResources : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources()
            {
                return new ResourceDictionary();
            }
        }
    }
}
