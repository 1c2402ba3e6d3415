using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace boom
{
	[XamlFilePathAttribute ("App.xaml")]
	public partial class App : Xamarin.Forms.Application
	{
		void InitializeComponent ()
		{
			global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml (this, typeof(App));
		}
	}
}
