/*
 * Stores one saved blog account (name, username and password) in a Hashtable keyed by property
 * name, serialized through Pickle as that single table. The outbox keeps these accounts in its
 * UserBlogList and looks them up by blogName.
 */
namespace Evvaro
{
    using Pickle;
    using System.Collections;

    public class UserBlog : IPickleable
    {
        /// <summary>
        /// Only this table is written and read back, so adding properties needs no change to the
        /// serialized format.
        /// </summary>
        private Hashtable properties;

        public UserBlog()
        {
            this.properties = new Hashtable();
        }

        /// <summary>
        /// Builds an empty table that SetObjectData replaces.
        /// </summary>
        public UserBlog(PickleToken uselessToken)
        {
            this.properties = new Hashtable();
        }

        public void GetObjectData(PickleWriter p)
        {
            p.Write(this.properties);
        }

        public void SetObjectData(PickleReader r)
        {
            this.properties = (Hashtable) r.Read();
        }

        public override string ToString()
        {
            // getBlogList lists accounts by this value, so an account with no name shows as "".
            return this.blogName;
        }

        public string blogName
        {
            get
            {
                // A missing key becomes "" and is stored, so reading never returns null for an
                // absent key. The other two properties follow the same pattern.
                if (this.properties["blogName"] == null)
                {
                    this.properties["blogName"] = "";
                }
                return (string) this.properties["blogName"];
            }
            set
            {
                if (this.properties["blogName"] == null)
                {
                    this.properties["blogName"] = "";
                }
                // A null assigned here is stored and turned back into "" on the next read.
                this.properties["blogName"] = value;
            }
        }

        public string password
        {
            get
            {
                if (this.properties["password"] == null)
                {
                    this.properties["password"] = "";
                }
                return (string) this.properties["password"];
            }
            set
            {
                if (this.properties["password"] == null)
                {
                    this.properties["password"] = "";
                }
                this.properties["password"] = value;
            }
        }

        public string username
        {
            get
            {
                if (this.properties["username"] == null)
                {
                    this.properties["username"] = "";
                }
                return (string) this.properties["username"];
            }
            set
            {
                if (this.properties["username"] == null)
                {
                    this.properties["username"] = "";
                }
                this.properties["username"] = value;
            }
        }
    }
}
