/*
 * Holds a user's usage counters and last-used time as plain get/set properties over private
 * fields, with no validation or derived values, so callers must keep the numbers consistent
 * themselves.
 */
using System;

namespace Evvaro
{
    public class UserStats
    {
        private int totalUpTimeField;
        private int avrerageUpTimeField;
        private int totalEmailsSentField;
        private int totalArchivedItemsField;
        private int totalOfSubscriptionsField;
        private int totalOfRefreshesField;
        /// <summary>
        /// Defaults to DateTime.MinValue until assigned, so an unset value reads as that minimum
        /// date rather than as null.
        /// </summary>
        private DateTime lastTimeUsedField;

        public int TotalUpTime
        {
            get { return totalUpTimeField; }
            set { totalUpTimeField = value; }
        }

        /// <summary>
        /// Stored separately rather than computed from TotalUpTime; nothing here keeps the two in
        /// step.
        /// </summary>
        public int AvrerageUpTime
        {
            get { return avrerageUpTimeField; }
            set { avrerageUpTimeField = value; }
        }

        public int TotalEmailsSent
        {
            get { return totalEmailsSentField; }
            set { totalEmailsSentField = value; }
        }

        public int TotalArchivedItems
        {
            get { return totalArchivedItemsField; }
            set { totalArchivedItemsField = value; }
        }

        public int TotalOfSubscriptions
        {
            get { return totalOfSubscriptionsField; }
            set { totalOfSubscriptionsField = value; }
        }

        public int TotalOfRefreshes
        {
            get { return totalOfRefreshesField; }
            set { totalOfRefreshesField = value; }
        }

        public DateTime LastTimeUsed
        {
            get { return lastTimeUsedField; }
            set { lastTimeUsedField = value; }
        }

        /// <summary>
        /// Sets nothing, so every counter starts at zero.
        /// </summary>
        public UserStats()
        {
        }
    }
}
