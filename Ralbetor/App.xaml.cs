/*
 * Starts the app with MainPage inside a NavigationPage so pages can be pushed.
 */
using Microsoft.Maui.Controls;

namespace Ralbetor
{
    public partial class App : Application
    {
        public App()
        {
            InitializeComponent();
            MainPage = new NavigationPage(new MainPage());
        }
    }
}
