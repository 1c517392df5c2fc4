/*
 * Xamarin.Forms page that sets a new ItemViewModel2s21 as its binding context and passes each
 * search bar text change to that model's SearchQuery.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Ralbetor.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class normas : ContentPage
	{
		public normas()
		{
			InitializeComponent();

			BindingContext = new ItemViewModel2s21();
		}

        /// <summary>
        /// The cast relies on BindingContext still holding the ItemViewModel2s21 set in the
        /// constructor; any other value makes it throw.
        /// </summary>
        private void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
			((ItemViewModel2s21)BindingContext).SearchQuery = e.NewTextValue;
		}
	}
}
