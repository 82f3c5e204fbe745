/*
 * Represents an item that is posted through the web service with the signed-in user's credentials,
 * and serializes its six fields in a fixed order. Send posts the item. When the application config
 * says this is the first such item, Send also syncs channels and places channels that no folder
 * references under the root folder. The outbox calls Send again later for items that failed.
 */
namespace Evvaro
{
    using Pickle;

    public class HotItem : IPickleable
    {
        /// <summary>
        /// -1 marks an item with no channel; both constructors set this value.
        /// </summary>
        public int channelID;
        public string HTML;
        public string itemLink;
        public string itemMD5;
        public string itemTitle;
        public string podcastLink;

        /// <summary>
        /// Sets the same defaults as the parameterless constructor. SetObjectData then overwrites
        /// all six fields.
        /// </summary>
        public HotItem(PickleToken uselessToken)
        {
            this.HTML = "";
            this.channelID = -1;
            this.itemTitle = "";
            this.itemLink = "";
            this.podcastLink = "";
            this.itemMD5 = "";
        }

        public HotItem()
        {
            this.HTML = "";
            this.channelID = -1;
            this.itemTitle = "";
            this.itemLink = "";
            this.podcastLink = "";
            this.itemMD5 = "";
        }

        public bool Send()
        {
            bool flag = false;
            try
            {
                WebServiceManager.getInstance().postHotItem(UserManager.getInstance().UserID, UserManager.getInstance().Username, UserManager.getInstance().Password, this.channelID, this.HTML, this.podcastLink, this.itemLink, this.itemMD5, this.itemTitle);
                // Set as soon as the post returns. A failure in the first-item steps below is
                // swallowed, and the method still returns true.
                flag = true;
                if (ConfigManager.getInstance().getApplicationConfig().FirstHotItem)
                {
                    // The flag is saved before the sync runs, so a sync that throws is not retried
                    // on a later send.
                    ConfigManager.getInstance().getApplicationConfig().FirstHotItem = false;
                    ConfigManager.getInstance().saveConfig();
                    ChannelManager.getInstance().fastSync(UserManager.getInstance().UserID);
                    FolderController.getInstance().AddNonReferencedChannelsToRoot(ChannelManager.getInstance().getChannelIDList());
                }
            }
            catch
            {
            }
            return flag;
        }

        public void GetObjectData(PickleWriter p)
        {
            // The order must match SetObjectData exactly: HTML, channelID, title, link, podcast
            // link, MD5.
            p.Write(this.HTML);
            p.Write(this.channelID);
            p.Write(this.itemTitle);
            p.Write(this.itemLink);
            p.Write(this.podcastLink);
            p.Write(this.itemMD5);
        }

        public void SetObjectData(PickleReader r)
        {
            this.HTML = (string) r.Read();
            // Unboxes to int, so a value stored as any other type throws here.
            this.channelID = (int) r.Read();
            this.itemTitle = (string) r.Read();
            this.itemLink = (string) r.Read();
            this.podcastLink = (string) r.Read();
            this.itemMD5 = (string) r.Read();
        }
    }
}
