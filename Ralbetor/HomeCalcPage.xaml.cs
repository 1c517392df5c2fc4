/*
 * Acts as a menu page for a set of calculators: each click handler pushes a new HtmlPage onto the
 * navigation stack, passing it an HTML file name and a Spanish title. The handlers share no state
 * and build a fresh page on every click, so two quick taps push two pages.
 */
using System;
using Microsoft.Maui.Controls;

namespace Ralbetor
{
    public partial class HomeCalcPage : ContentPage
    {
        public HomeCalcPage()
        {
            // Builds the controls declared in this page's XAML.
            InitializeComponent();
        }

        /// <summary>
        /// As async void, this handler returns nothing to the caller that raised the event, so an
        /// exception from PushAsync cannot be caught there.
        /// </summary>
        private async void OnDosisClicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new HtmlPage("dosis.html", "Cálculo de Dosis"));
        }

        private async void OnGoteoClicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new HtmlPage("goteo.html", "Cálculo de Goteo"));
        }

        private async void OnFppClicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new HtmlPage("fpp.html", "Fecha de Parto"));
        }

        private async void OnImcClicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new HtmlPage("imc.html", "IMC"));
        }

        private async void OnPamClicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new HtmlPage("pam.html", "Presión Media Arterial"));
        }

        private async void OnPiClicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new HtmlPage("pi.html", "Pérdidas Insensibles"));
        }

        private async void OnHiperHipoClicked(object sender, EventArgs e)
        {
            // This file name does not follow the handler's name, so match handlers to pages by the
            // string passed in.
            await Navigation.PushAsync(new HtmlPage("concentracion.html", "Soluciones Hipertónicas/Hipotónicas"));
        }

        private async void OnHiperglucoClicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new HtmlPage("glucosa.html", "Cálculo de Glucosadas"));
        }

        private async void OnHiperrinonClicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new HtmlPage("rinon.html", "Clearance de Creatinina"));
        }
    }
}
