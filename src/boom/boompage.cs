/*
 * Downloads XML holding a quote and its reference and shows both in two labels, once at
 * construction and again on each click.
 */
using System;
using System.Threading.Tasks;
using System.Xml.Linq;
using Xamarin.Forms;

namespace boom
{
	public partial class boomPage : ContentPage
	{
		void Handle_Clicked (object sender, EventArgs e)
		{
			LoadManna ();
		}

		async void LoadManna ()
		{
			try {
				// The blocking download runs off the UI thread, and the labels are set after the
				// await resumes.
				var d = await Task.Run (() => XDocument.Load ("http://mannakorn.se/xml/random/"));
				string quote = d.Root.Element ("Quote").Value;
				string reference = d.Root.Element ("Reference").Value;  

				QuoteLabel.Text = quote;
				ReferenceLabel.Text = reference;
			} catch (Exception e) {
				// Any failure, including a missing element, shows the exception's message and
				// source instead.
				QuoteLabel.Text = e.Message;
				ReferenceLabel.Text = e.Source;
			}
		}

		public boomPage ()
		{	
			InitializeComponent ();

			LoadManna ();
		}
	}
}
