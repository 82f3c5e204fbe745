/*
 * Keeps outgoing emails, blog posts and items in persisted queues and delivers them in the
 * background. Each add method first tries to send at once, and queues the item only when that
 * fails or no connection is available. Queuing saves the whole manager to DataFiles/outbox.bin
 * beside the running assembly. getInstance loads that file once and starts a thread running send,
 * which loops over the three queues. The loop sends the head of each queue and rotates it to the
 * tail on failure. All lists live in one Hashtable, and list changes are guarded by lock(this).
 */
namespace Evvaro
{
    using Pickle;
    using System;
    using System.Collections;
    using System.IO;
    using System.Reflection;
    using System.Threading;

    public class OutboxManager : IPickleable
    {
        /// <summary>
        /// Combined with the assembly folder in load and save; those methods write the same literal
        /// out again rather than using this constant.
        /// </summary>
        public const string fileName = @"DataFiles/outbox.bin";
        private static OutboxManager instance;
        /// <summary>
        /// Holds the lists under the keys "BlogList", "EmailList", "HotList", "UserBlogList" and
        /// "EmailAdressList". It is the only state written to disk.
        /// </summary>
        private Hashtable properties;
        /// <summary>
        /// Loop condition for send; only startQueue sets it to true.
        /// </summary>
        private bool running;
        private Thread outboxThread;

        /// <summary>
        /// Leaves the table empty for SetObjectData to replace. It does not start the queue.
        /// </summary>
        public OutboxManager(PickleToken uselessToken)
        {
            this.properties = new Hashtable();
            this.running = false;
        }

        public OutboxManager()
        {
            this.properties = new Hashtable();
            this.running = false;
        }

        /// <summary>
        /// Saved blog accounts are stored right away and never sent. getBlogList, getBlogUsername
        /// and getBlogPassword read them back.
        /// </summary>
        public void addBlog(string username, string password, string blogTitle)
        {
            UserBlog item = new UserBlog();
            item.username = username;
            item.password = password;
            item.blogName = blogTitle;
            // The add and the save happen under one lock, so saves from different threads do not
            // overlap.
            lock (this)
            {
                this.UserBlogList.Add(item);
                this.save();
            }
        }

        public void addBlogPost(string blogTitle, string blogUsername, string blogPassword, string postTitle, string postContent)
        {
            BlogEntry item = new BlogEntry(blogTitle, blogUsername, blogPassword, postTitle, postContent);
            bool flag = false;
            try
            {
                // Immediate attempt; any exception is swallowed and the post is queued instead.
                // blog takes the content before the title, the reverse of the constructor's order.
                WebServiceManager.getInstance().blog(blogTitle, blogUsername, blogPassword, postContent, postTitle, UserManager.getInstance().Email);
                flag = true;
            }
            catch
            {
            }
            if (!flag)
            {
                lock (this)
                {
                    this.BlogList.Add(item);
                    this.save();
                }
            }
        }

        public void addEmail(string itemTitle, string userName, int userID, string fromEmail, int channelID, string link, string stream, string comments, string emailText, string htmlCode)
        {
            // Each distinct text is kept once, in first-seen order, whether or not the send below
            // succeeds.
            if (!this.EmailAdressList.Contains(emailText))
            {
                lock (this)
                {
                    this.EmailAdressList.Add(emailText);
                    this.save();
                }
            }
            Email item = new Email(itemTitle, userName, userID, fromEmail, channelID, link, stream, comments, emailText, htmlCode);
            bool flag = false;
            try
            {
                // When no connection names are listed, the send is skipped and the email goes
                // straight to the queue.
                if (ConnectionManager.getConnectionsName().Length > 0)
                {
                    WebServiceManager.getInstance().sendEmail(item.itemTitle, item.userName, item.userID, item.fromEmail, item.channelID, item.link, item.stream, item.comments, item.toEmail, item.htmlCode);
                    flag = true;
                }
            }
            catch
            {
            }
            if (!flag)
            {
                lock (this)
                {
                    this.EmailList.Add(item);
                    this.save();
                }
            }
        }

        public void addErrorReport(string error)
        {
            // Built from the current user's details with channel -1 and empty link, stream and
            // comments. Delivery follows the same try-then-queue path as addEmail.
            Email item = new Email("Automatic Evvaro Error Report", UserManager.getInstance().Username, UserManager.getInstance().UserID, UserManager.getInstance().Email, -1, "", "", "", "support@vendor-support.example", error);
            bool flag = false;
            try
            {
                if (ConnectionManager.getConnectionsName().Length > 0)
                {
                    WebServiceManager.getInstance().sendEmail(item.itemTitle, item.userName, item.userID, item.fromEmail, item.channelID, item.link, item.stream, item.comments, item.toEmail, item.htmlCode);
                    flag = true;
                }
            }
            catch
            {
            }
            if (!flag)
            {
                lock (this)
                {
                    this.EmailList.Add(item);
                    this.save();
                }
            }
        }

        public bool addHotItem(HotItem itm)
        {
            bool flag = false;
            // Checks the connection count under the label "Add Hot Item". With no connection, Send
            // is not called and the item is queued. The method returns true only if the item went
            // out now.
            if (ConnectionManager.getConnectionsCount("Add Hot Item") > 0)
            {
                flag = itm.Send();
            }
            if (!flag)
            {
                lock (this)
                {
                    this.HotList.Add(itm);
                    this.save();
                }
            }
            return flag;
        }

        public string[] getAvailableEmailAdress()
        {
            // Copies the list into a new array, so callers cannot change the stored list through
            // it.
            return (string[]) this.EmailAdressList.ToArray(typeof(string));
        }

        public string getBlogPassword(string blogName)
        {
            string password = "";
            // The loop does not stop at a match, so if two saved blogs share a name, the later
            // one's password is returned. No match returns "".
            for (int i = 0; i < this.UserBlogList.Count; i++)
            {
                if (((UserBlog) this.UserBlogList[i]).blogName.Equals(blogName))
                {
                    password = ((UserBlog) this.UserBlogList[i]).password;
                }
            }
            return password;
        }

        public string[] getBlogList()
        {
            ArrayList list = new ArrayList();
            for (int i = 0; i < this.UserBlogList.Count; i++)
            {
                // Uses UserBlog.ToString, which returns the blog name.
                list.Add(this.UserBlogList[i].ToString());
            }
            return (string[]) list.ToArray(typeof(string));
        }

        public string getBlogUsername(string blogName)
        {
            string username = "";
            for (int i = 0; i < this.UserBlogList.Count; i++)
            {
                if (((UserBlog) this.UserBlogList[i]).blogName.Equals(blogName))
                {
                    username = ((UserBlog) this.UserBlogList[i]).username;
                }
            }
            return username;
        }

        /// <summary>
        /// Only the three delivery queues count; saved blogs and addresses do not.
        /// </summary>
        public bool haveItemInQueue()
        {
            bool flag = false;
            if (this.EmailList.Count > 0)
            {
                return true;
            }
            if (this.BlogList.Count > 0)
            {
                return true;
            }
            if (this.HotList.Count > 0)
            {
                flag = true;
            }
            return flag;
        }

        private static OutboxManager load()
        {
            try
            {
                string codeBase = Assembly.GetExecutingAssembly().Location;
                string directoryName = Path.GetDirectoryName(codeBase);
                // Any failure (missing file, bad data or wrong type) falls to the catch and yields
                // an empty manager, so a damaged outbox is dropped instead of stopping startup.
                object obj2 = Serializer.deserializeObject(Path.Combine(directoryName, @"DataFiles/outbox.bin"));
                // Requires an exact type match. A null result throws here and also ends in the
                // catch.
                if (obj2.GetType() != typeof(OutboxManager))
                {
                    throw new Exception("Error in file");
                }
                return (OutboxManager) obj2;
            }
            catch (Exception)
            {
                return new OutboxManager();
            }
        }

        public static OutboxManager getInstance()
        {
            if (instance == null)
            {
                // The first call loads the outbox and starts the background thread; later calls
                // return the same instance.
                instance = load();
                instance.startQueue();
            }
            return instance;
        }

        public void GetObjectData(PickleWriter p)
        {
            p.Write(this.properties);
        }

        private void save()
        {
            string codeBase = Assembly.GetExecutingAssembly().Location;
            string directoryName = Path.GetDirectoryName(codeBase);
            // Writes the whole object each time. Every caller in this class holds lock(this), the
            // same lock that guards list changes.
            Serializer.serializeObject(Path.Combine(directoryName, @"DataFiles/outbox.bin"), this);
        }

        /// <summary>
        /// One pass tries the heads of EmailList, BlogList and HotList in turn, each only when
        /// ConnectionManager reports a connection for the given label. Success removes the head and
        /// saves. Failure moves the head to the tail so later items are not blocked: queue [A, B]
        /// with A failing becomes [B, A].
        /// </summary>
        private void send()
        {
            while (this.running)
            {
                if ((this.EmailList.Count > 0) && ConnectionManager.getInstance().isConnectionAvailable("SendEmail"))
                {
                    // The head is read here and removed below; the list is also changed by callers
                    // on other threads, under the same lock.
                    Email item = (Email) this.EmailList[0];
                    try
                    {
                        WebServiceManager.getInstance().sendEmail(item.itemTitle, item.userName, item.userID, item.fromEmail, item.channelID, item.link, item.stream, item.comments, item.toEmail, item.htmlCode);
                        lock (this)
                        {
                            this.EmailList.RemoveAt(0);
                            this.save();
                        }
                    }
                    catch
                    {
                        lock (this)
                        {
                            // The rotation is not followed by a save, so the file keeps the
                            // previous order until the next save.
                            this.EmailList.RemoveAt(0);
                            this.EmailList.Add(item);
                        }
                    }
                }
                // Thread.Sleep(0x3e8) pauses for 1000 ms. With three such pauses, a pass takes
                // about three seconds even when every queue is empty.
                Thread.Sleep(0x3e8);
                Thread.Sleep(0);
                Thread.Sleep(1);
                if ((this.BlogList.Count > 0) && ConnectionManager.getInstance().isConnectionAvailable("SendBlog"))
                {
                    BlogEntry entry2 = (BlogEntry) this.BlogList[0];
                    try
                    {
                        WebServiceManager.getInstance().blog(entry2.blogTitle, entry2.blogUsername, entry2.blogPassword, entry2.postContent, entry2.postTitle, UserManager.getInstance().Email);
                        lock (this)
                        {
                            this.BlogList.RemoveAt(0);
                            this.save();
                        }
                    }
                    catch
                    {
                        lock (this)
                        {
                            this.BlogList.RemoveAt(0);
                            this.BlogList.Add(entry2);
                        }
                    }
                }
                Thread.Sleep(0x3e8);
                Thread.Sleep(0);
                Thread.Sleep(1);
                // Checks the connection label "SendBlog", which is shared with the blog queue
                // above.
                if ((this.HotList.Count > 0) && ConnectionManager.getInstance().isConnectionAvailable("SendBlog"))
                {
                    HotItem item2 = (HotItem) this.HotList[0];
                    try
                    {
                        // Send reports failure by returning false rather than throwing, so this
                        // branch and the catch rotate the item the same way.
                        if (item2.Send())
                        {
                            lock (this)
                            {
                                this.HotList.RemoveAt(0);
                                this.save();
                            }
                        }
                        else
                        {
                            lock (this)
                            {
                                this.HotList.RemoveAt(0);
                                this.HotList.Add(item2);
                            }
                        }
                    }
                    catch
                    {
                        lock (this)
                        {
                            this.HotList.RemoveAt(0);
                            this.HotList.Add(item2);
                        }
                    }
                }
                Thread.Sleep(0x3e8);
                Thread.Sleep(0);
                Thread.Sleep(1);
            }
        }

        public void SetObjectData(PickleReader r)
        {
            this.properties = (Hashtable) r.Read();
        }

        /// <summary>
        /// Each call starts a new thread running send; getInstance calls it once.
        /// </summary>
        public void startQueue()
        {
            this.running = true;
            this.outboxThread = new Thread(new ThreadStart(this.send));
            this.outboxThread.Start();
        }

        public void stopQueue()
        {
            // The loop exits only when it next checks the flag, after finishing its current pass.
            this.running = false;
        }

        private ArrayList BlogList
        {
            get
            {
                // Only creation is locked. The returned list is the live shared one, which this
                // class changes only under lock(this).
                lock (this)
                {
                    if (this.properties["BlogList"] == null)
                    {
                        // Add would throw on a duplicate key, but the null check under the lock
                        // prevents that. A list created here is stored in the table, so it is
                        // saved and restored with it.
                        this.properties.Add("BlogList", new ArrayList());
                    }
                }
                return (ArrayList) this.properties["BlogList"];
            }
        }

        private ArrayList EmailAdressList
        {
            get
            {
                lock (this)
                {
                    if (this.properties["EmailAdressList"] == null)
                    {
                        this.properties.Add("EmailAdressList", new ArrayList());
                    }
                }
                return (ArrayList) this.properties["EmailAdressList"];
            }
        }

        private ArrayList EmailList
        {
            get
            {
                lock (this)
                {
                    if (this.properties["EmailList"] == null)
                    {
                        this.properties.Add("EmailList", new ArrayList());
                    }
                }
                return (ArrayList) this.properties["EmailList"];
            }
        }

        private ArrayList HotList
        {
            get
            {
                lock (this)
                {
                    if (this.properties["HotList"] == null)
                    {
                        this.properties.Add("HotList", new ArrayList());
                    }
                }
                return (ArrayList) this.properties["HotList"];
            }
        }

        private ArrayList UserBlogList
        {
            get
            {
                lock (this)
                {
                    if (this.properties["UserBlogList"] == null)
                    {
                        this.properties.Add("UserBlogList", new ArrayList());
                    }
                }
                return (ArrayList) this.properties["UserBlogList"];
            }
        }
    }
}
