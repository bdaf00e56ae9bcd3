// The console screen: the device's display and touch stand-in. It runs the app's main thread,
// shows the page on top as numbered lines (with the pending dialogs, the loading indicator, the
// notifications and what the device opened) once the app is idle, and carries out the commands
// typed on standard input (or given by a test through Screen.Run): tap N, type N TEXT, pick N I,
// date N YYYY-MM-DD, back, menu, answer TEXT, offline, online, push MESSAGE, sleep, resume, quit.
using System;
using System.Collections.Generic;
using Stopwatch = System.Diagnostics.Stopwatch;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using System.Text;
using System.Threading;
using Acr.UserDialogs;
using Android.App;
using Android.Gms.Gcm;
using Android.OS;
using Plugin.Connectivity;
using Xamarin.Forms;

namespace Android.StandIn
{
    public static class Screen
    {
        private static readonly object Gate = new object();
        private static readonly List<string> Notes = new List<string>();
        private static AppCopy copy;
        private static MainLoop loop;
        private static Activity activity;
        private static Xamarin.Forms.Application app;
        private static bool underTests;
        private static volatile bool ended;
        private static string endReason;
        private static Exception crash;
        private static List<Line> lines = new List<Line>();
        private static List<Page> shown = new List<Page>();

        /// <summary>How long the app must stay quiet to count as idle.</summary>
        public static TimeSpan Settle { get; set; } = TimeSpan.FromMilliseconds(150);

        /// <summary>The longest wait for the app to become idle after a command.</summary>
        public static TimeSpan IdleTimeout { get; set; } = TimeSpan.FromSeconds(15);

        /// <summary>Whether the program has ended (killed, back at the root, closed, crashed, quit, stopped).</summary>
        public static bool Ended
        {
            get { return copy != null ? (bool)copy.Get(nameof(Ended)) : ended; }
        }

        /// <summary>Why the program ended, or null while it runs.</summary>
        public static string EndReason
        {
            get { return copy != null ? (string)copy.Get(nameof(EndReason)) : endReason; }
        }

        /// <summary>What crashed the app (an exception nothing caught), or null.</summary>
        public static Exception Crash
        {
            get { return copy != null ? (Exception)copy.Get(nameof(Crash)) : crash; }
        }

        /// <summary>The activity type the running program was started with.</summary>
        public static Type ActivityType { get; private set; }

        /// <summary>The screen as it is now (without waiting for the app to be idle).</summary>
        public static string Text
        {
            get { return copy != null ? (string)copy.Get(nameof(Text)) : Render(false); }
        }

        internal static MainLoop Loop
        {
            get { return loop; }
        }

        internal static bool IsMainThread
        {
            get { return loop != null && loop.IsMainThread; }
        }

        /// <summary>
        /// For tests: starts the app (a new main thread, a new activity, OnCreate) as a user
        /// launching it, ending a running one first; returns the screen once the app is idle.
        /// Each start runs a fresh copy of the app's assemblies (see AppCopy), as a new process
        /// would. Ending the program then stops the screen and sets Ended instead of leaving the
        /// process.
        /// </summary>
        public static string Start(Type activityType)
        {
            Stop();
            if (AssemblyLoadContext.GetLoadContext(typeof(Screen).Assembly) == AssemblyLoadContext.Default)
            {
                ActivityType = activityType;
                copy = new AppCopy(activityType);
                return copy.Start();
            }
            underTests = true;
            Begin(activityType);
            return Print();
        }

        /// <summary>
        /// For tests: runs one console command on the main thread, waits until the app is idle
        /// and returns the screen. A command that cannot be carried out throws CommandException.
        /// </summary>
        public static string Run(string command)
        {
            if (copy != null)
            {
                return (string)copy.Call(nameof(Run), command);
            }
            if (ended)
            {
                throw new InvalidOperationException("the program has ended (" + endReason + ")");
            }
            if (command.Trim() == "quit")
            {
                EndProgram("quit");
                return Render(true);
            }
            Execute(command);
            return Print();
        }

        /// <summary>For tests: the number of the first line of the last screen that contains the text (0 if none).</summary>
        public static int Find(string text)
        {
            if (copy != null)
            {
                return (int)copy.Call(nameof(Find), text);
            }
            var shownLines = lines;
            return shownLines.FindIndex(l => l.Text.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0) + 1;
        }

        /// <summary>For tests: ends the running program (as a user closing it) and clears what died with it.</summary>
        public static void Stop()
        {
            if (copy != null)
            {
                copy.Stop();
                copy = null;
                return;
            }
            lock (Gate)
            {
                if (loop == null)
                {
                    return;
                }
                if (!ended)
                {
                    ended = true;
                    endReason = "stopped";
                }
                loop.Stop();
                loop = null;
                activity = null;
                app = null;
                HttpWatch.Uninstall();
            }
        }

        /// <summary>
        /// Waits until the app is idle for Settle: main queue empty, no HTTP request in flight, no
        /// service running, and no async void method of the main thread unfinished unless a dialog
        /// waits for the user. False if that took longer than IdleTimeout.
        /// </summary>
        public static bool WaitIdle()
        {
            if (copy != null)
            {
                return (bool)copy.Call(nameof(WaitIdle));
            }
            var clock = Stopwatch.StartNew();
            TimeSpan? quietSince = null;
            while (clock.Elapsed < IdleTimeout)
            {
                var current = loop;
                if (ended || current == null)
                {
                    return true;
                }
                if (current.IsIdle && HttpWatch.InFlight == 0 && Services.Running == 0 && (current.Operations == 0 || DialogWaiting()))
                {
                    quietSince = quietSince ?? clock.Elapsed;
                    if (clock.Elapsed - quietSince >= Settle)
                    {
                        return true;
                    }
                }
                else
                {
                    quietSince = null;
                }
                Thread.Sleep(10);
            }
            return false;
        }

        /// <summary>Whether the app waits for the user (a dialog on show), which its unfinished async work may await.</summary>
        private static bool DialogWaiting()
        {
            lock (UserDialogs.Pending)
            {
                return UserDialogs.Pending.Count > 0;
            }
        }

        /// <summary>The launcher: starts the assembly's MainLauncher activity and runs the console screen until quit or end of input.</summary>
        public static int RunConsole(Assembly appAssembly)
        {
            var launcher = appAssembly.GetTypes().FirstOrDefault(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            if (launcher == null)
            {
                Console.Error.WriteLine("No activity is marked [Activity(MainLauncher = true)].");
                return 1;
            }
            underTests = false;
            Begin(launcher);
            Console.Write(Print());
            string command;
            while ((command = Console.ReadLine()) != null)
            {
                command = command.Trim();
                if (command.Length == 0)
                {
                    continue;
                }
                if (Console.IsInputRedirected)
                {
                    Console.WriteLine("> " + command);
                }
                if (command == "quit")
                {
                    break;
                }
                try
                {
                    Execute(command);
                    Console.Write(Print());
                }
                catch (CommandException e)
                {
                    Console.WriteLine("! " + e.Message);
                }
            }
            Console.Out.Flush();
            return 0;
        }

        internal static void Load(Activity current, Xamarin.Forms.Application application)
        {
            activity = current;
            app = application;
            Xamarin.Forms.Application.Current = application;
            loop.Enqueue(application.SendStart);
        }

        /// <summary>Shows a line on the next screen (what the device opened).</summary>
        internal static void Note(string text)
        {
            lock (Notes)
            {
                Notes.Add(text);
            }
        }

        /// <summary>What the device does when the app crashes: it stops.</summary>
        internal static void ReportCrash(Exception e)
        {
            if (ended)
            {
                return;
            }
            crash = e;
            EndProgram("the app crashed: " + e.GetType().Name + ": " + e.Message);
        }

        /// <summary>Ends the program: the process exits, or under tests the screen stops and records it.</summary>
        internal static void EndProgram(string reason)
        {
            lock (Gate)
            {
                if (ended)
                {
                    return;
                }
                ended = true;
                endReason = reason;
            }
            if (!underTests)
            {
                Console.Write(Render(false));
                Console.Out.Flush();
                System.Environment.Exit(crash == null ? 0 : 1);
            }
            loop?.Stop();
        }

        private static void Begin(Type activityType)
        {
            ended = false;
            endReason = null;
            crash = null;
            lines = new List<Line>();
            shown = new List<Page>();
            ActivityType = activityType;
            lock (Notes)
            {
                Notes.Clear();
            }
            HttpWatch.Install();
            loop = new MainLoop { Drained = () => Frame(), Crashed = ReportCrash };
            loop.Enqueue(() => ((Activity)Activator.CreateInstance(activityType)).Create(null));
        }

        /// <summary>Waits for the app to be idle and renders the screen, taking the notes with it.</summary>
        private static string Print()
        {
            var idle = WaitIdle();
            var current = loop;
            var changed = false;
            if (!ended && current != null && current.Invoke(() => changed = Frame(), IdleTimeout) && changed)
            {
                idle = WaitIdle();
            }
            var text = Render(true);
            return idle ? text : text + "(the app is still busy after " + IdleTimeout.TotalSeconds + " s)\n";
        }

        /// <summary>
        /// The device's frame, run whenever the main queue runs empty: pages become platform-enabled
        /// (so their dialogs are delivered) and get Appearing/Disappearing as they come and go.
        /// </summary>
        private static bool Frame()
        {
            if (app == null || ended)
            {
                return false;
            }
            var changed = false;
            foreach (var page in AllPages())
            {
                if (!page.IsPlatformEnabled)
                {
                    page.IsPlatformEnabled = true;
                    changed = true;
                }
            }
            var now = Attached(Root());
            foreach (var page in shown.Except(now).Reverse().ToList())
            {
                page.SendDisappearing();
                changed = true;
            }
            foreach (var page in now.Except(shown).ToList())
            {
                page.SendAppearing();
                changed = true;
            }
            shown = now;
            return changed;
        }

        private static Page Root()
        {
            var main = app?.MainPage;
            var modals = main?.Navigation.ModalStack;
            return modals != null && modals.Count > 0 ? modals[modals.Count - 1] : main;
        }

        /// <summary>The pages on show, from the root page to the one on top.</summary>
        private static List<Page> Chain()
        {
            var chain = new List<Page>();
            for (var page = Root(); page != null; page = Inner(page, false))
            {
                chain.Add(page);
            }
            return chain;
        }

        /// <summary>The page shown inside a container page (the menu shell's menu while presented).</summary>
        private static Page Inner(Page page, bool detail)
        {
            switch (page)
            {
                case NavigationPage navigation:
                    return navigation.CurrentPage;
                case MasterDetailPage shell:
                    return shell.IsPresented && !detail ? shell.Master : shell.Detail;
                case FlyoutPage shell:
                    return shell.IsPresented && !detail ? shell.Flyout : shell.Detail;
                case TabbedPage tabs:
                    return tabs.CurrentPage;
                default:
                    return null;
            }
        }

        /// <summary>The pages attached to the window: the chain, and a menu shell's menu beside its detail.</summary>
        private static List<Page> Attached(Page root)
        {
            var pages = new List<Page>();
            if (root == null)
            {
                return pages;
            }
            pages.Add(root);
            if (root is MasterDetailPage shell && shell.Master != null)
            {
                pages.AddRange(Attached(shell.Master));
            }
            if (root is FlyoutPage flyout && flyout.Flyout != null)
            {
                pages.AddRange(Attached(flyout.Flyout));
            }
            pages.AddRange(Attached(Inner(root, true)));
            return pages;
        }

        private static IEnumerable<Page> AllPages()
        {
            var roots = new List<Page>();
            if (app.MainPage != null)
            {
                roots.Add(app.MainPage);
                roots.AddRange(app.MainPage.Navigation.ModalStack);
            }
            return roots.SelectMany(Pages).Distinct().ToList();
        }

        private static IEnumerable<Page> Pages(Page page)
        {
            yield return page;
            foreach (var child in ((IElementController)page).LogicalChildren.OfType<Page>())
            {
                foreach (var inner in Pages(child))
                {
                    yield return inner;
                }
            }
        }

        private static string Render(bool takeNotes)
        {
            var text = new StringBuilder();
            text.AppendLine(new string('-', 60));
            var current = loop;
            List<Line> rendered = null;
            if (!ended && (current == null || !current.Invoke(() => rendered = RenderPage(), IdleTimeout)) && !ended)
            {
                text.AppendLine("(the app is not responding)");
            }
            if (ended)
            {
                rendered = null;
                text.AppendLine("Program ended: " + endReason);
                if (crash != null)
                {
                    text.AppendLine(crash.ToString());
                }
            }
            var all = new List<Line>(rendered ?? new List<Line>());
            for (var i = 0; i < all.Count; i++)
            {
                text.AppendLine(Numbered(i + 1, all[i].Text));
            }
            if (!ended)
            {
                DialogLines(text);
            }
            foreach (var shownNotification in NotificationManager.Shown())
            {
                var id = shownNotification.Key;
                var notification = shownNotification.Value;
                all.Add(new Line
                {
                    OverDialogs = true,
                    Text = "Notification " + id + ": " + notification.Title + ": " + notification.Text + (notification.InProgress ? " (in progress)" : string.Empty),
                    Tap = () =>
                    {
                        notification.ContentIntent?.Send();
                        if (notification.AutoCancel)
                        {
                            NotificationManager.Instance.Cancel(id);
                        }
                    }
                });
                text.AppendLine(Numbered(all.Count, all[all.Count - 1].Text));
            }
            lock (Notes)
            {
                foreach (var note in Notes)
                {
                    text.AppendLine("     " + note);
                }
                if (takeNotes)
                {
                    Notes.Clear();
                }
            }
            text.AppendLine(new string('-', 60));
            if (takeNotes)
            {
                lines = all;
            }
            return text.ToString();
        }

        private static string Numbered(int number, string text)
        {
            return number.ToString().PadLeft(3) + ". " + text;
        }

        private static List<Line> RenderPage()
        {
            var chain = Chain();
            return chain.Count == 0 ? new List<Line>() : ScreenPage.Render(chain);
        }

        private static void DialogLines(StringBuilder text)
        {
            List<PendingDialog> dialogs;
            lock (UserDialogs.Pending)
            {
                dialogs = UserDialogs.Pending.ToList();
            }
            foreach (var dialog in dialogs)
            {
                if (dialog is FormsDialog forms && forms.Kind == "Actions")
                {
                    text.AppendLine("     Actions: " + forms.Title + ": " + string.Join("  ", forms.Buttons.Select((b, i) => (i + 1) + "=" + b)));
                }
                else if (dialog is FormsDialog alert)
                {
                    text.AppendLine("     " + alert.Kind + ": " + alert.Title + ": " + alert.Message + " [" + string.Join(" | ", alert.Buttons.Where(b => b != null)) + "]");
                }
                else
                {
                    text.AppendLine("     Prompt: " + dialog.Title + ": " + dialog.Message + (dialog.CancelText != null ? " [cancel: " + dialog.CancelText + "]" : string.Empty));
                }
            }
            if (UserDialogs.Loading != null)
            {
                text.AppendLine("     Loading: " + UserDialogs.Loading);
            }
        }

        /// <summary>Carries out one command on the main thread; the app's own failures crash it, as on a device.</summary>
        private static void Execute(string command)
        {
            var current = loop;
            if (ended || current == null)
            {
                throw new CommandException("the program has ended");
            }
            var words = command.Trim().Split(new[] { ' ' }, 2);
            var verb = words[0].ToLowerInvariant();
            var rest = words.Length > 1 ? words[1] : string.Empty;
            var action = Resolve(verb, rest);
            Exception failure = null;
            var done = current.Invoke(() =>
            {
                try
                {
                    action();
                }
                catch (CommandException e)
                {
                    failure = e;
                }
                catch (Exception e)
                {
                    ReportCrash(e);
                }
            }, IdleTimeout);
            if (!done && !ended)
            {
                throw new CommandException("the app is not responding");
            }
            if (failure != null)
            {
                throw failure;
            }
        }

        private static Action Resolve(string verb, string rest)
        {
            switch (verb)
            {
                case "tap":
                    return () =>
                    {
                        var line = LineAt(rest, out _);
                        var tap = line.Tap ?? throw new CommandException("that line cannot be tapped");
                        if (line.OverDialogs)
                        {
                            tap();
                        }
                        else
                        {
                            NoDialog(tap);
                        }
                    };
                case "type":
                    return () =>
                    {
                        var line = LineAt(rest, out var text);
                        NoDialog(() => (line.Type ?? throw new CommandException("that line cannot be typed into"))(text));
                    };
                case "pick":
                    return () =>
                    {
                        var line = LineAt(rest, out var text);
                        if (!int.TryParse(text, out var index))
                        {
                            throw new CommandException("pick N I: I is the item's number");
                        }
                        NoDialog(() => (line.Pick ?? throw new CommandException("that line is not a picker"))(index));
                    };
                case "date":
                    return () =>
                    {
                        var line = LineAt(rest, out var text);
                        if (!DateTime.TryParseExact(text, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var date))
                        {
                            throw new CommandException("date N YYYY-MM-DD");
                        }
                        NoDialog(() => (line.Date ?? throw new CommandException("that line is not a date picker"))(date));
                    };
                case "back":
                    return () => NoDialog(Back);
                case "menu":
                    return () => NoDialog(Menu);
                case "answer":
                    return () => Answer(rest);
                case "offline":
                    return () => CrossConnectivity.SetConnected(false);
                case "online":
                    return () => CrossConnectivity.SetConnected(true);
                case "push":
                    return () => Push(rest);
                case "sleep":
                    return () => app?.SendSleep();
                case "resume":
                    return () => app?.SendResume();
                default:
                    throw new CommandException("commands: tap N, type N TEXT, pick N I, date N YYYY-MM-DD, back, menu, answer TEXT, offline, online, push MESSAGE, sleep, resume, quit");
            }
        }

        private static Line LineAt(string rest, out string text)
        {
            var words = rest.Split(new[] { ' ' }, 2);
            text = words.Length > 1 ? words[1] : string.Empty;
            if (!int.TryParse(words[0], out var number) || number < 1 || number > lines.Count)
            {
                throw new CommandException("there is no line " + words[0]);
            }
            return lines[number - 1];
        }

        /// <summary>A dialog on show covers the page: it takes no taps until answered (notifications still do).</summary>
        private static void NoDialog(Action action)
        {
            lock (UserDialogs.Pending)
            {
                if (UserDialogs.Pending.Count > 0)
                {
                    throw new CommandException("a dialog is waiting: answer it first");
                }
            }
            action();
        }

        private static void Answer(string text)
        {
            PendingDialog dialog;
            lock (UserDialogs.Pending)
            {
                dialog = UserDialogs.Pending.FirstOrDefault();
            }
            if (dialog == null)
            {
                throw new CommandException("no dialog is waiting");
            }
            if (dialog is FormsDialog forms && !forms.Accepts(text))
            {
                throw new CommandException("answer with one of: " + string.Join(", ", forms.Buttons.Where(b => b != null)));
            }
            dialog.Answer(text);
        }

        /// <summary>
        /// The device's back button: the page first, then the modal stack, the open menu, the
        /// navigation stack, and at the root the activity closes.
        /// </summary>
        private static void Back()
        {
            var root = Root();
            if (root == null || root.SendBackButtonPressed())
            {
                return;
            }
            if (app.MainPage.Navigation.ModalStack.Count > 0)
            {
                app.MainPage.Navigation.PopModalAsync();
                return;
            }
            var shell = Chain().OfType<MasterDetailPage>().LastOrDefault(m => m.IsPresented);
            if (shell != null)
            {
                shell.IsPresented = false;
                return;
            }
            var navigation = Chain().OfType<NavigationPage>().LastOrDefault(n => n.Navigation.NavigationStack.Count > 1);
            if (navigation != null)
            {
                navigation.PopAsync();
                return;
            }
            activity.Finish();
        }

        private static void Menu()
        {
            var chain = Chain();
            var shell = chain.OfType<MasterDetailPage>().LastOrDefault();
            var flyout = chain.OfType<FlyoutPage>().LastOrDefault();
            if (shell != null)
            {
                shell.IsPresented = !shell.IsPresented;
            }
            else if (flyout != null)
            {
                flyout.IsPresented = !flyout.IsPresented;
            }
            else
            {
                throw new CommandException("this page has no menu");
            }
        }

        /// <summary>Delivers a push message to the app's GcmListenerService on a worker thread, as the device does.</summary>
        private static void Push(string message)
        {
            var service = PlatformAssemblies()
                .SelectMany(a => a.GetTypes())
                .FirstOrDefault(t => typeof(GcmListenerService).IsAssignableFrom(t) && !t.IsAbstract && t != typeof(GcmListenerService));
            if (service == null)
            {
                throw new CommandException("the app has no GcmListenerService");
            }
            Services.Start(() =>
            {
                var data = new Bundle();
                data.PutString("message", message);
                ((GcmListenerService)Activator.CreateInstance(service)).OnMessageReceived("push", data);
            });
        }

        private static IEnumerable<Assembly> PlatformAssemblies()
        {
            return Device.PlatformServices.GetAssemblies().Where(a => !a.IsDynamic && a.GetReferencedAssemblies().Any(r => r.Name == typeof(Screen).Assembly.GetName().Name));
        }
    }
}
