/*
 * Orders ChannelMemoryInfo objects by sizeInKB for non-generic sorts, ascending unless
 * SetOrder(true) is called before sorting.
 */
using System;
using System.Collections;

namespace Evvaro
{
    public class ChannelMemoryInfoComparer : System.Collections.IComparer
    {
        private bool descending = false;

        public ChannelMemoryInfoComparer()
        {
        }

        public void SetOrder(bool descending)
        {
            this.descending = descending;
        }

        public int Compare(Object x, Object y)
        {
            int retVal = 0;

            try
            {
                // Descending swaps the operands instead of negating the result. A null or
                // non-ChannelMemoryInfo argument throws, is caught, and counts as equal.
                if (!descending)
                    retVal = ((ChannelMemoryInfo)x).sizeInKB.CompareTo(((ChannelMemoryInfo)y).sizeInKB);
                else
                    retVal = ((ChannelMemoryInfo)y).sizeInKB.CompareTo(((ChannelMemoryInfo)x).sizeInKB);
            }
            catch
            {
            }

            return retVal;

        }
    }
}
