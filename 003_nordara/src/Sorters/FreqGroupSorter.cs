/*
 * Orders ListView items whose Tag is a Freq by group name and then by name, placing items of the
 * DetoxGroupId group after all others.
 */
using nordara.Mivolor;
using System;
using System.Collections;
using System.Collections.Generic;

namespace nordara.Sorters
{
    class FreqGroupSorter : IComparer
    {
        /// <summary>
        /// Static, so the first instance fills it from FreqGroup.GetList and all later instances
        /// reuse it without reloading; a GroupId missing from it throws KeyNotFoundException in
        /// Compare.
        /// </summary>
        private static Dictionary<Guid, string> GroupDictionary;
        private Guid DetoxGroupId = new Guid("2c2b87fb-5595-4c32-9af4-a9f0faccadf6");

        public FreqGroupSorter()
        {
            if (GroupDictionary == null)
            {
                GroupDictionary = new Dictionary<Guid, string>();
                foreach (var group in FreqGroup.GetList())
                {
                    GroupDictionary.Add(group.ID, group.Name);
                }
            }
        }

        public int Compare(object x, object y)
        {
            var xf = (Freq)((System.Windows.Forms.ListViewItem)x).Tag;
            var yf = (Freq)((System.Windows.Forms.ListViewItem)y).Tag;
            // By group name, then by name.
            int byGroup = GroupDictionary[xf.GroupId].CompareTo(GroupDictionary[yf.GroupId]);
            int byName = byGroup != 0 ? byGroup : xf.Name.CompareTo(yf.Name);

            // When both items are in the DetoxGroupId group, or neither is, the group-then-name
            // order decides.
            if (xf.GroupId == DetoxGroupId && yf.GroupId == DetoxGroupId)
            {
                return byName;
            }
            if ((xf.GroupId != DetoxGroupId && yf.GroupId != DetoxGroupId))
            {
                return byName;
            }
            // Only one item is in the DetoxGroupId group, and that item sorts last: if x is in it
            // and y is not, the result is 1.
            if (xf.GroupId == DetoxGroupId)
            {
                return 1;
            }
            if (yf.GroupId == DetoxGroupId)
            {
                return -1;
            }
            return byName;
        }
    }
}
