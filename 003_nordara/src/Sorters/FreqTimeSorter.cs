/*
 * Orders ListView items whose Tag is a Freq by Time, placing items of the DetoxGroupId group after
 * all others.
 */
using nordara.Mivolor;
using System;
using System.Collections;
using System.Collections.Generic;

namespace nordara.Sorters
{
    internal class FreqTimeSorter : IComparer
    {
        private Guid DetoxGroupId = new Guid("2c2b87fb-5595-4c32-9af4-a9f0faccadf6");

        public int Compare(object x, object y)
        {
            Freq xf = (Freq)((System.Windows.Forms.ListViewItem)x).Tag;
            Freq yf = (Freq)((System.Windows.Forms.ListViewItem)y).Tag;

            // When both items are in the DetoxGroupId group, or neither is, Time decides;
            // otherwise the DetoxGroupId item compares greater.
            if (xf.GroupId == DetoxGroupId && yf.GroupId == DetoxGroupId)
            {
                return xf.Time.CompareTo(yf.Time);
            }
            if ((xf.GroupId != DetoxGroupId && yf.GroupId != DetoxGroupId))
            {
                return xf.Time.CompareTo(yf.Time);
            }
            if (xf.GroupId == DetoxGroupId)
            {
                return 1;
            }
            if (yf.GroupId == DetoxGroupId)
            {
                return -1;
            }
            return xf.Time.CompareTo(yf.Time);

        }
    }
}
