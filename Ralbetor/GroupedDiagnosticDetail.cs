using System.Collections.Generic;
using Ralbetor.Models;

namespace Ralbetor;

    /// <summary>
    /// A list of diagnostics with a title, for showing them in groups.
    /// </summary>
    public class GroupedDiagnosticDetail : List<Diagnostic>
    {
        public string Title { get; private set; } // El título del grupo (puede ser null)

        /// <summary>
        /// The items are copied into the list when the group is created.
        /// </summary>
        public GroupedDiagnosticDetail(string title, IEnumerable<Diagnostic> items) : base(items)
        {
            Title = title;
        }
    }
