using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace boom
{
	[XamlFilePathAttribute ("boompage.xaml")]
	public partial class boomPage : Xamarin.Forms.ContentPage
	{
		Label QuoteLabel;
		Label ReferenceLabel;

		void InitializeComponent ()
		{
			global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml (this, typeof(boomPage));
			QuoteLabel = this.FindByName<Label> ("QuoteLabel");
			ReferenceLabel = this.FindByName<Label> ("ReferenceLabel");
		}
	}
}
