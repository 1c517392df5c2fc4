/*
 * Shows one FarmacoDetail by making it the binding context for the page's XAML bindings.
 */
using Microsoft.Maui.Controls;
using Ralbetor.Models;

namespace Ralbetor
{
    public partial class FarmacoDetailPage : ContentPage
    {
        public FarmacoDetailPage(FarmacoDetail farmaco)
        {
            InitializeComponent();
            BindingContext = farmaco;
        }
    }
}
