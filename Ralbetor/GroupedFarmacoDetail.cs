/*
 * Holds FarmacoDetail items as a list that also carries a title.
 */
using Ralbetor.Models;

namespace Ralbetor
{
    public class GroupedFarmacoDetail : List<FarmacoDetail>
    {
        public string Title { get; set; }

        /// <summary>
        /// The base constructor copies the given items and throws if items is null.
        /// </summary>
        public GroupedFarmacoDetail(string title, List<FarmacoDetail> items) : base(items)
        {
            Title = title;
        }
    }
}
