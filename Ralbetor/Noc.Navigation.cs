/*
 * Wires Noc's three navigation buttons, each pushing a newly built MainPage, CGpt or Place on top
 * of Noc. Back then returns here; PushAsync needs an enclosing NavigationPage.
 */
using System;




using System.Net.Http;


using System.Text.Json;

using System.Text.Json.Serialization;


using Microsoft.Maui;

using Microsoft.Maui.Controls;

using Microsoft.Maui.Storage;   // Preferences

using Microsoft.Maui.ApplicationModel;



namespace Ralbetor;



public partial class Noc : ContentPage

{




    async void OnSidebarButtonClicked(object sender, EventArgs e)

    {

        await Navigation.PushAsync(new MainPage());

    }



    async void OnCgptButtonClicked(object sender, EventArgs e)

    {

        await Navigation.PushAsync(new CGpt());

    }



    async void OnPlacesButtonClicked(object sender, EventArgs e)

    {

        await Navigation.PushAsync(new Place());

    }

}
