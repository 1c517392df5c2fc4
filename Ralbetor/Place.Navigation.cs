/*
 * Wires Place's two navigation buttons: each click pushes a newly built MainPage or CGpt on top of
 * Place, so Back returns to Place.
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



public partial class Place : ContentPage

{




    async void OnSidebarButtonClicked(object sender, EventArgs e)

    {

        await Navigation.PushAsync(new MainPage());

    }



    async void OnCgptButtonClicked(object sender, EventArgs e)

    {

        await Navigation.PushAsync(new CGpt());

    }

}
