/*
 * Loads the app's XAML, then shows a new boomPage as the root page; the lifecycle hooks are empty.
 */
using Xamarin.Forms;

namespace boom
{
    public partial class App : Application
    {
		public App()
       {
            InitializeComponent();
            this.MainPage = new boomPage();         
        }

        protected override void OnStart()
        {
		}

		protected override void OnSleep()
		{
		}

		protected override void OnResume()
		{
		}
	}
}
