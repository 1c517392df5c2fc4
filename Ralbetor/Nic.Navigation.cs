/*
 * Wires Nic's three navigation buttons: each handler builds a new page and pushes it onto the
 * enclosing NavigationPage's stack, so Back returns to Nic.
 */
using System;




using System.Net.Http;


using System.Text.Json;

using System.Text.Json.Serialization;

using System.Net.Http.Headers;


using Microsoft.Maui;

using Microsoft.Maui.Controls;

using Microsoft.Maui.Storage;   // Preferences

using Microsoft.Maui.ApplicationModel;



namespace Ralbetor;



public partial class Nic : ContentPage

{




    /// <summary>
    /// A push, not a pop, so MainPage opens above Nic and each tap adds another page.
    /// </summary>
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
