/*
 * A list of NocDetail entries that also carries a title for the group.
 */
using System.Collections.Generic;
using Ralbetor.Models;

namespace Ralbetor
{
    public class GroupedNocDetail : List<NocDetail>
    {
        public string Title { get; set; }

        /// <summary>
        /// The base constructor copies items, so later changes to that list leave this group
        /// unchanged.
        /// </summary>
        public GroupedNocDetail(string title, List<NocDetail> items) : base(items)
        {
            Title = title;
        }
    }

}
