/*
 * Shows a bundled HTML file in a web view, under a caller-supplied title that the page's XAML
 * binds to.
 */
namespace Ralbetor
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HtmlPage : ContentPage
    {
        public string PageTitle { get; set; }

        public HtmlPage(string htmlFileName, string title)
        {
            InitializeComponent();

            // Set before BindingContext because PageTitle raises no change notification, so a
            // later assignment would not update the binding.
            PageTitle = title;
            BindingContext = this;

            webView.Source = new UrlWebViewSource { Url = $"Resources/HtmlFiles/{htmlFileName}" };
        }
    }
}
