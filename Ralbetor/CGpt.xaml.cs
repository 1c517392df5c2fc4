/*
 * Runs a chat page that sends each typed message to a chat-completions endpoint and shows the
 * reply as a bubble, with a limit on queries per 24 hours and on words per message. OnSendMessage
 * checks and resets the counter, adds the user's bubble, awaits GetChatGptResponse, then adds the
 * reply and counts the query. GetChatGptResponse reports every failure in an alert and returns
 * null, so the caller only has to skip adding a bubble. UserInput_TextChanged trims the input to
 * the word limit as the user types.
 */
using System;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace Ralbetor
{
    public partial class CGpt : ContentPage
    {
        /// <summary>
        /// One static client is shared by every instance of this page and every request.
        /// </summary>
        private static readonly HttpClient _httpClient = new HttpClient();
        private readonly string ApiKey;
        private readonly string ApiUrl;
        private const int MaxQueriesPerDay = 10;
        private const int MaxWordsPerQuery = 10;
        /// <summary>
        /// The count and its reset time exist only in this page instance, so a new CGpt starts
        /// again at zero.
        /// </summary>
        private int _queriesUsedToday = 0;
        private DateTime _lastReset = DateTime.Now;

        public CGpt()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            // Environment variables take priority, and the literals are used only when a variable
            // is unset.
            ApiKey = Environment.GetEnvironmentVariable("OPENAI_API_KEY") 
                ?? "YOUR_OPENAI_API_KEY";
            ApiUrl = Environment.GetEnvironmentVariable("OPENAI_API_URL")
                ?? "https://api.openai.com/v1/chat/completions";
            UpdateTitle();
        }

        private void UpdateTitle()
        {
            // With 3 queries used this gives 10 - 3 = 7 remaining.
            int remaining = MaxQueriesPerDay - _queriesUsedToday;
            Title = $"Consultas: {_queriesUsedToday}/{MaxQueriesPerDay} (Restantes: {remaining})";
        }

        private void ResetQueriesIfNeeded()
        {
            // The window is a rolling 24 hours from the last reset, not a calendar day: after a
            // reset at 09:00, a send at 08:59 the next day keeps the old count, and one at 09:00
            // clears it.
            if ((DateTime.Now - _lastReset).TotalHours >= 24)
            {
                _queriesUsedToday = 0;
                _lastReset = DateTime.Now;
                UpdateTitle();
            }
        }

        private async void OnSendMessage(object sender, EventArgs e)
        {
            // The reset runs before the limit check so that an expired window does not block the
            // user.
            ResetQueriesIfNeeded();

            if (_queriesUsedToday >= MaxQueriesPerDay)
            {
                await DisplayAlert("Límite alcanzado", "Has alcanzado el límite de consultas diarias.", "OK");
                return;
            }

            string userMessage = UserInput.Text?.Trim();
            if (string.IsNullOrEmpty(userMessage)) return;

            // The message is shown and the box cleared before the network call is awaited, so the
            // user sees it at once.
            AddMessage("Tú", userMessage);
            UserInput.Text = string.Empty;

            var response = await GetChatGptResponse(userMessage);
            if (!string.IsNullOrEmpty(response))
            {
                AddMessage("GPT", response);
            }

            // The counter rises after any attempt that got this far, including when an error left
            // the response null.
            _queriesUsedToday++;
            UpdateTitle();
        }

        private void AddMessage(string sender, string message)
        {
            // Only the sender "Tú" gets a green, right-aligned bubble, and every other sender gets
            // a white one on the left.
            var frame = new Frame
            {
                CornerRadius = 15,
                Padding = 10,
                BackgroundColor = sender == "Tú" ? Color.FromArgb("#DCF8C6") : Color.FromArgb("#FFFFFF"),
                HorizontalOptions = sender == "Tú" ? LayoutOptions.End : LayoutOptions.Start,
                Content = new Label
                {
                    Text = message,
                    FontSize = 14,
                    TextColor = Color.FromArgb("#333333")
                }
            };
            ChatMessages.Children.Add(frame);
        }

        private async Task<string> GetChatGptResponse(string userMessage)
        {
            try
            {
                // Each request carries only the fixed Spanish system instruction and the current
                // message, so no earlier turns are sent.
                var jsonRequest = JsonSerializer.Serialize(new
                {
                    model = "gpt-3.5-turbo",
                    messages = new[]
                    {
                        new { role = "system", content = "Asistente especializado en procesos de atención de enfermería basado exclusivamente en signos, síntomas o características del paciente según NANDA-I, proporcionando un diagnóstico enfermero con su código, dos resultados NOC con números de etiqueta y dos intervenciones NIC con números de etiqueta, sin basarse en diagnósticos médicos." },
                        new { role = "user", content = userMessage }
                    }
                });

                var request = new HttpRequestMessage(HttpMethod.Post, ApiUrl)
                {
                    Headers = { { "Authorization", $"Bearer {ApiKey}" } },
                    Content = new StringContent(jsonRequest, Encoding.UTF8, "application/json")
                };


                var response = await _httpClient.SendAsync(request);

                // On a non-success status the body is logged and shown, and null tells the caller
                // to add no bubble.
                if (!response.IsSuccessStatusCode)
                {
                    var errorContent = await response.Content.ReadAsStringAsync();
                    Console.WriteLine($"Error: {response.StatusCode}, Detalles: {errorContent}");
                    await DisplayAlert("Error", $"Error {response.StatusCode}: {errorContent}", "OK");
                    return null;
                }

                using var doc = JsonDocument.Parse(await response.Content.ReadAsStringAsync());
                // This reads the first choice's message content, and a reply without these
                // properties throws an exception that the general catch turns into an alert.
                return doc.RootElement.GetProperty("choices")[0].GetProperty("message").GetProperty("content").GetString();
            }
            catch (HttpRequestException ex)
            {
                await DisplayAlert("Error HTTP", ex.Message, "OK");
                return null;
            }
            catch (JsonException ex)
            {
                await DisplayAlert("Error de JSON", ex.Message, "OK");
                return null;
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error General", ex.Message, "OK");
                return null;
            }
        }

        private void UserInput_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (sender is Entry entry)
            {
                // Limitar a 10 palabras
                var words = entry.Text.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                // A 12-word entry is cut to its first 10 words, joined with single spaces. Setting
                // Text raises this handler again, which then finds 10 words and stops.
                if (words.Length > MaxWordsPerQuery)
                {
                    entry.Text = string.Join(" ", words.Take(MaxWordsPerQuery));
                }
            }
        }
    }
}
