/*
 * A menu page that hides its navigation bar and offers buttons that each push a fresh instance of
 * another page: Noc, Nic, Place, CGpt or MainPage. No handler pops, so every tap makes the
 * navigation stack one page deeper.
 */
using System;



using System.Net.Http;


using System.Text.Json;

using System.Text.Json.Serialization;






using Microsoft.Maui;

using Microsoft.Maui.Controls;

using Microsoft.Maui.Storage;   // Preferences

using Microsoft.Maui.ApplicationModel;



namespace Ralbetor

{
    public partial class DiagnosticsListPage : ContentPage

    {



        public DiagnosticsListPage()

        {

            InitializeComponent();

            // With the bar hidden, the page shows no back arrow; the sidebar button pushes a new
            // MainPage rather than going back to the existing one.
            NavigationPage.SetHasNavigationBar(this, false);



        }



        async void OnNocButtonClicked(object sender, EventArgs e)

        {

            await Navigation.PushAsync(new Noc());

        }



        async void OnNicButtonClicked(object sender, EventArgs e)

        {

            await Navigation.PushAsync(new Nic());

        }



        async void OnPlacesButtonClicked(object sender, EventArgs e)

        {

            await Navigation.PushAsync(new Place());

        }



        async void OnIaButtonClicked(object sender, EventArgs e)

        {

            await Navigation.PushAsync(new CGpt());

        }



        async void OnSidebarButtonClicked(object sender, EventArgs e)

        {

            await Navigation.PushAsync(new MainPage());

        }



    }

}
