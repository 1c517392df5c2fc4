/*
 * Pairs a key with an observable item list; a term record holds name, definition and search text.
 */
using System.Collections.ObjectModel;

namespace Ralbetor
{
    public class Grouping<K, T> : ObservableCollection<T>
    {
        public K Key { get; private set; }

        public Grouping(K key, IEnumerable<T> items)
        {
            Key = key;
            // Filling Items directly raises no change events.
            foreach (var item in items)
                Items.Add(item);
        }
    }

    public class TermDetail
    {
        public string name { get; set; }
        public string definition { get; set; }
        public string search { get; set; }
    }
}
