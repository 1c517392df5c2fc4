/*
 * Displays one place by binding the page's XAML to the given PlaceDetail.
 */
using Ralbetor.Models;

namespace Ralbetor;

public partial class PlaceDetailPage : ContentPage
{
	public PlaceDetailPage(PlaceDetail placeDetail)
	{
		InitializeComponent();
		BindingContext = placeDetail;
	}
}
