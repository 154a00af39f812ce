/*
 * Orders ListView items whose Tag is a Freq by name, placing items of the DetoxGroupId group after
 * all others.
 */
using nordara.Mivolor;
using System;
using System.Collections;
using System.Collections.Generic;

namespace nordara.Sorters
{

    internal class FreqNameSorter: IComparer
    {

        private Guid DetoxGroupId = new Guid("2c2b87fb-5595-4c32-9af4-a9f0faccadf6");

        /// <summary>
        /// Compares Freq objects directly by name; it is not part of IComparer, which uses the
        /// object overload below.
        /// </summary>
        public int Compare(Freq x, Freq y)
        {
            return x.Name.CompareTo(y.Name);
        }

        public int Compare(object x, object y)
        {
            var xf = (Freq)((System.Windows.Forms.ListViewItem)x).Tag;
            var yf = (Freq)((System.Windows.Forms.ListViewItem)y).Tag;

            // Name order applies within each side; when exactly one item is in the DetoxGroupId
            // group, that item sorts after the other.
            if (xf.GroupId == DetoxGroupId && yf.GroupId == DetoxGroupId)
            {
                return xf.Name.CompareTo(yf.Name);
            }
            if ((xf.GroupId != DetoxGroupId && yf.GroupId != DetoxGroupId))
            {
                return xf.Name.CompareTo(yf.Name);
            }
            if (xf.GroupId == DetoxGroupId)
            {
                return 1;
            }
            if (yf.GroupId == DetoxGroupId)
            {
                return -1;
            }
            return (xf.Name.CompareTo(yf.Name));
        }
    }

}
