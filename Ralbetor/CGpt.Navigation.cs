/*
 * Navigation handlers for the CGpt page. Each button pushes a new instance of its target page,
 * MainPage included, onto the navigation stack. Nothing is popped, so repeated taps stack further
 * copies instead of returning to a page already open.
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



public partial class CGpt : ContentPage

{




    async void OnSidebarButtonClicked(object sender, EventArgs e)

    {

        await Navigation.PushAsync(new MainPage());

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

}
