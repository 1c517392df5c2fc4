/*
 * Displays a single vaccine by binding the page's XAML to the passed model.
 */
using Ralbetor.Models;

namespace Ralbetor;

public partial class VaccinesDetail : ContentPage
{
	public VaccinesDetail(VaccineDetail vaccine)
	{
		InitializeComponent();
        BindingContext = vaccine;
    }
}
