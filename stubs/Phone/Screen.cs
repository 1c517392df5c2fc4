// Stands in for the phone's screen, for the example only: the current page as plain text, and
// taps by visible text.
using System.Collections;
using System.Text;

namespace Ralbetor.Stubs;

public static class Screen
{
    /// <summary>The page as plain text: title, texts, buttons, entries, list rows, web address.</summary>
    public static string Render(Page page)
    {
        var text = new StringBuilder();
        text.AppendLine($"== {page.Title} ==");
        foreach (var item in page.ToolbarItems)
            text.AppendLine($"[{item.Text}]");
        foreach (var line in Lines(page))
            text.AppendLine(line);
        return text.ToString();
    }

    /// <summary>
    /// Taps the first element whose visible text contains the given text: a tile's tap gesture, a
    /// button, an image button by its image name, a radio button, a list row or a toolbar item.
    /// </summary>
    public static bool Tap(Page page, string text)
    {
        foreach (var item in page.ToolbarItems.Where(t => Has(t.Text, text)))
        {
            ((IMenuItemController)item).Activate();
            return true;
        }
        foreach (var element in Walk(page))
        {
            switch (element)
            {
                case View view when view.GestureRecognizers.OfType<TapGestureRecognizer>().Any() && Lines(view).Any(l => Has(l, text)):
                    Phone.Tap(view);
                    return true;
                case Button button when Has(button.Text, text):
                    button.SendClicked();
                    return true;
                case ImageButton imageButton when Has(imageButton.Source?.ToString(), text):
                    imageButton.SendClicked();
                    return true;
                case RadioButton radio when Has(radio.Content?.ToString(), text):
                    // Sets IsChecked directly instead of sending a tap gesture, so no tap event is
                    // raised.
                    radio.IsChecked = true;
                    return true;
                case ListView list when TapRow(list, text):
                    return true;
            }
        }
        return false;
    }

    static bool Has(string visible, string text) =>
        visible != null && visible.Contains(text, StringComparison.OrdinalIgnoreCase);

    static bool TapRow(ListView list, string text)
    {
        var groups = list.IsGroupingEnabled ? (list.ItemsSource?.Cast<object>() ?? []).ToList() : new List<object> { list.ItemsSource };
        for (int g = 0; g < groups.Count; g++)
        {
            var rows = (groups[g] as IEnumerable)?.Cast<object>().ToList() ?? new List<object>();
            for (int r = 0; r < rows.Count; r++)
            {
                if (!RowLines(list.ItemTemplate, rows[r]).Any(l => Has(l, text)))
                    continue;
                if (list.IsGroupingEnabled)
                    list.NotifyRowTapped(g, r, null);
                else
                    list.NotifyRowTapped(r, null);
                return true;
            }
        }
        return false;
    }

    static IEnumerable<Element> Walk(Element element)
    {
        if (element is VisualElement { IsVisible: false })
            yield break;
        yield return element;
        // Stops at a ListView: its rows are built here from the templates in RowLines, not taken
        // from realized cells.
        if (element is ListView)
            yield break;
        foreach (var child in ((IVisualTreeElement)element).GetVisualChildren().OfType<Element>())
            foreach (var descendant in Walk(child))
                yield return descendant;
    }

    static IEnumerable<string> Lines(Element root)
    {
        foreach (var element in Walk(root))
        {
            switch (element)
            {
                case Label label:
                    var labelText = label.FormattedText != null ? string.Concat(label.FormattedText.Spans.Select(s => s.Text)) : label.Text;
                    if (!string.IsNullOrWhiteSpace(labelText))
                        yield return labelText;
                    break;
                case Button button:
                    yield return $"[{button.Text}]";
                    break;
                case ImageButton imageButton:
                    yield return $"[{imageButton.Source}]";
                    break;
                case RadioButton radio:
                    yield return $"({(radio.IsChecked ? "•" : " ")}) {radio.Content}";
                    break;
                case SearchBar search:
                    yield return $"🔍 {search.Text} ({search.Placeholder})";
                    break;
                case InputView input:
                    yield return $"> {input.Text} ({input.Placeholder})";
                    break;
                case Picker picker:
                    yield return $"{picker.Title}: {picker.SelectedItem}";
                    break;
                case WebView web:
                    yield return $"<web: {(web.Source as UrlWebViewSource)?.Url}>";
                    break;
                case ListView list:
                    foreach (var line in ListLines(list))
                        yield return line;
                    break;
            }
        }
    }

    static IEnumerable<string> ListLines(ListView list)
    {
        var groups = list.IsGroupingEnabled ? (list.ItemsSource?.Cast<object>() ?? []) : new[] { list.ItemsSource };
        foreach (var group in groups)
        {
            if (list.IsGroupingEnabled)
                yield return "# " + string.Join(" ", RowLines(list.GroupHeaderTemplate, group));
            foreach (var row in (group as IEnumerable)?.Cast<object>() ?? [])
                yield return "  • " + string.Join(" ", RowLines(list.ItemTemplate, row));
        }
    }

    static IEnumerable<string> RowLines(DataTemplate template, object item)
    {
        // Only ViewCell templates are rendered; any other cell type, such as a TextCell, falls
        // back to the item's ToString(), unlike a real ListView, which shows the cell's bound
        // text.
        if (template?.CreateContent() is not ViewCell cell)
            return new[] { item?.ToString() };
        cell.BindingContext = item;
        return Lines(cell.View);
    }
}
