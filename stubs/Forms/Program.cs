// A stand-in for the phone platform that Xamarin.Forms runs on: it gives Forms its platform services,
// starts the verse app, prints the page's labels, and taps the page's button for each line of input.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Forms
{
    public class PlatformServices : IPlatformServices
    {
        public bool IsInvokeRequired => false;
        public string RuntimePlatform => "Console";
        public OSAppTheme RequestedTheme => OSAppTheme.Unspecified;
        /// <summary>
        /// Runs the action at once on the calling thread, whereas Xamarin.Forms platforms queue it
        /// to the UI thread.
        /// </summary>
        public void BeginInvokeOnMainThread(Action action) => action();
        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
        /// <summary>
        /// Every named size gives 14 here, whatever the size or element type, while real platforms
        /// give different sizes for different named sizes.
        /// </summary>
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => 14;
        public Ticker CreateTicker() => null;
        public string GetHash(string input) => null;
        public string GetMD5Hash(string input) => null;
        public Color GetNamedColor(string name) => Color.Default;
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => null;
        public IIsolatedStorageFile GetUserStoreForApplication() => null;
        public void OpenUriAction(Uri uri) { }
        /// <summary>
        /// The callback is never called here, while Xamarin.Forms platforms call it after each
        /// interval until it returns false.
        /// </summary>
        public void StartTimer(TimeSpan interval, Func<bool> callback) { }
        public void QuitApplication() { }
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new();
    }

    public class SystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    // The main thread: runs what an await hands back until the page's loads are done.
    public class MainThread : SynchronizationContext
    {
        readonly BlockingCollection<Action> queue = new();
        int loads;
        public override void Post(SendOrPostCallback d, object state) => queue.Add(() => d(state));
        public override void OperationStarted() => loads++;
        public override void OperationCompleted() => loads--;
        public void Run() { while (loads > 0) queue.Take()(); }
    }

    public static class Program
    {
        static readonly MainThread mainThread = new();

        public static void Init()
        {
            Device.PlatformServices = new PlatformServices();
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
        }

        public static Label Label(Page page, string name) => page.FindByName<Label>(name);

        public static ContentPage Start()
        {
            SynchronizationContext.SetSynchronizationContext(mainThread);
            var page = (ContentPage)new boom.App().MainPage;
            mainThread.Run();
            return page;
        }

        public static void Tap(ContentPage page)
        {
            ((IButtonController)((StackLayout)page.Content).Children.OfType<Button>().Single()).SendClicked();
            mainThread.Run();
        }

        static void Print(Page page) =>
            Console.WriteLine($"{Label(page, "QuoteLabel").Text}\n  {Label(page, "ReferenceLabel").Text}");

        static void Main()
        {
            Init();
            var page = Start();
            Print(page);
            while (Console.ReadLine() != null)
            {
                Tap(page);
                Print(page);
            }
        }
    }
}
