/*
 * Holds one blog post waiting to be published (blog title, account username and password, post
 * title and content) in a single Hashtable keyed by property name. It is serialized through the
 * Pickle writer and reader as that one table. Each string property reads and writes the table, and
 * a missing key reads as an empty string.
 */
namespace Evvaro
{
    using Pickle;
    using System.Collections;

    public class BlogEntry : IPickleable
    {
        /// <summary>
        /// Backing store for every property, with the property names as keys and strings as values.
        /// Because only this table is written, adding a property needs no change to GetObjectData
        /// or SetObjectData.
        /// </summary>
        private Hashtable properties;

        /// <summary>
        /// Only creates an empty table. SetObjectData later replaces the whole table, so anything
        /// set before that call is lost.
        /// </summary>
        public BlogEntry(PickleToken uselessToken)
        {
            this.properties = new Hashtable();
        }

        public BlogEntry(string bTitle, string bUsername, string bPassword, string pTitle, string pContent)
        {
            this.properties = new Hashtable();
            this.blogTitle = bTitle;
            this.blogUsername = bUsername;
            this.blogPassword = bPassword;
            this.postTitle = pTitle;
            this.postContent = pContent;
        }

        public void GetObjectData(PickleWriter p)
        {
            // Writes the table as one object, so SetObjectData must read back exactly one object.
            p.Write(this.properties);
        }

        public void SetObjectData(PickleReader r)
        {
            // Replaces the table with the one read; the cast throws if the stored object is not a
            // Hashtable.
            this.properties = (Hashtable) r.Read();
        }

        public override string ToString()
        {
            // For an entry with nothing set, each getter stores "" and this returns " : ". With
            // blog "Tech" and post "Hello" it returns "Tech : Hello".
            return (this.blogTitle + " : " + this.postTitle);
        }

        public string blogPassword
        {
            get
            {
                // A missing key is filled with "" and stored, so the first read changes the table.
                // The same pattern repeats in every property below.
                if (this.properties["blogPassword"] == null)
                {
                    this.properties["blogPassword"] = "";
                }
                return (string) this.properties["blogPassword"];
            }
            set
            {
                if (this.properties["blogPassword"] == null)
                {
                    this.properties["blogPassword"] = "";
                }
                // Assigning null stores null, and the next read turns it back into "".
                this.properties["blogPassword"] = value;
            }
        }

        public string blogTitle
        {
            get
            {
                if (this.properties["blogTitle"] == null)
                {
                    this.properties["blogTitle"] = "";
                }
                return (string) this.properties["blogTitle"];
            }
            set
            {
                if (this.properties["blogTitle"] == null)
                {
                    this.properties["blogTitle"] = "";
                }
                this.properties["blogTitle"] = value;
            }
        }

        public string blogUsername
        {
            get
            {
                if (this.properties["blogUsername"] == null)
                {
                    this.properties["blogUsername"] = "";
                }
                return (string) this.properties["blogUsername"];
            }
            set
            {
                if (this.properties["blogUsername"] == null)
                {
                    this.properties["blogUsername"] = "";
                }
                this.properties["blogUsername"] = value;
            }
        }

        public string postContent
        {
            get
            {
                if (this.properties["postContent"] == null)
                {
                    this.properties["postContent"] = "";
                }
                return (string) this.properties["postContent"];
            }
            set
            {
                if (this.properties["postContent"] == null)
                {
                    this.properties["postContent"] = "";
                }
                this.properties["postContent"] = value;
            }
        }

        public string postTitle
        {
            get
            {
                if (this.properties["postTitle"] == null)
                {
                    this.properties["postTitle"] = "";
                }
                return (string) this.properties["postTitle"];
            }
            set
            {
                if (this.properties["postTitle"] == null)
                {
                    this.properties["postTitle"] = "";
                }
                this.properties["postTitle"] = value;
            }
        }
    }
}
