/*
 * Holds one queued e-mail as a Hashtable of named fields behind typed properties, and pickles it
 * by writing that single table. The pickler builds an instance with the token constructor, then
 * SetObjectData swaps in the stored table, while the other constructors fill or leave fields for
 * sending. Getters store a default under a missing or null key before returning it, so reading
 * changes the table and a later pickle carries those keys. String fields default to "" and the two
 * int ids to -1.
 */
namespace Evvaro
{
    using Pickle;
    using System.Collections;

    /// <summary>
    /// A queued e-mail, kept as a Hashtable of named fields so the pickled form is one value and
    /// absent fields fall back to defaults.
    /// </summary>
    public class Email : IPickleable
    {
        /// <summary>
        /// Each property uses a key string equal to its own name; changing a key string makes
        /// values stored under the old key read back as the default.
        /// </summary>
        private Hashtable properties;

        /// <summary>
        /// Pickler entry point; the empty table is replaced by SetObjectData.
        /// </summary>
        public Email(PickleToken uselessToken)
        {
            this.properties = new Hashtable();
        }

        /// <summary>
        /// Assigns through the setters in order, so a null string argument is stored as null and
        /// later reads back as ""; the recipient is the toemail argument, which OutboxManager fills
        /// from its emailText parameter.
        /// </summary>
        public Email(string item, string username, int userId, string fromemail, int channel, string l, string s, string comment, string toemail, string htmlcode)
        {
            this.properties = new Hashtable();
            this.itemTitle = item;
            this.userName = username;
            this.userID = userId;
            this.fromEmail = fromemail;
            this.channelID = channel;
            this.link = l;
            this.stream = s;
            this.comments = comment;
            this.toEmail = toemail;
            // htmlcode comes last, after toemail; both are strings, so swapping these two
            // arguments at a call site still compiles.
            this.htmlCode = htmlcode;
        }

        /// <summary>
        /// Leaves every field at its default until it is set: "" for strings, -1 for the ids.
        /// </summary>
        public Email()
        {
            this.properties = new Hashtable();
        }

        public void GetObjectData(PickleWriter p)
        {
            // Only the table is written; keys no getter or setter has touched are absent from the
            // file and read back as defaults after loading.
            p.Write(this.properties);
        }

        /// <summary>
        /// The read value is cast to Hashtable, so the data file must hold a table at this position
        /// or loading throws InvalidCastException.
        /// </summary>
        public void SetObjectData(PickleReader r)
        {
            this.properties = (Hashtable) r.Read();
        }

        public override string ToString()
        {
            // With toEmail "x" and itemTitle "News" this yields "To : x :: News".
            return ("To : " + this.toEmail + " :: " + this.itemTitle);
        }

        /// <summary>
        /// Defaults to -1 when absent; an error report builds its e-mail with -1 here as well.
        /// </summary>
        public int channelID
        {
            get
            {
                if (this.properties["channelID"] == null)
                {
                    // Add, not the indexer, is used here; Add throws ArgumentException when the
                    // key exists, so a key present with a null value, as a loaded table could
                    // hold, makes this throw instead of defaulting.
                    this.properties.Add("channelID", -1);
                }
                // An unboxing cast: a stored value that is not a boxed int, such as null written
                // by a setter, throws here.
                return (int) this.properties["channelID"];
            }
            set
            {
                if (this.properties["channelID"] == null)
                {
                    // The -1 placed here is overwritten on the next line, so a set always leaves
                    // exactly the given value.
                    this.properties.Add("channelID", -1);
                }
                this.properties["channelID"] = value;
            }
        }

        public string comments
        {
            get
            {
                if (this.properties["comments"] == null)
                {
                    // Storing "" on read keeps the cast below from returning null; a setter given
                    // null brings this branch back on the next read.
                    this.properties["comments"] = "";
                }
                return (string) this.properties["comments"];
            }
            set
            {
                if (this.properties["comments"] == null)
                {
                    this.properties["comments"] = "";
                }
                this.properties["comments"] = value;
            }
        }

        public string fromEmail
        {
            get
            {
                if (this.properties["fromEmail"] == null)
                {
                    this.properties["fromEmail"] = "";
                }
                return (string) this.properties["fromEmail"];
            }
            set
            {
                if (this.properties["fromEmail"] == null)
                {
                    this.properties["fromEmail"] = "";
                }
                this.properties["fromEmail"] = value;
            }
        }

        public string htmlCode
        {
            get
            {
                if (this.properties["htmlCode"] == null)
                {
                    this.properties["htmlCode"] = "";
                }
                return (string) this.properties["htmlCode"];
            }
            set
            {
                if (this.properties["htmlCode"] == null)
                {
                    this.properties["htmlCode"] = "";
                }
                // htmlCode carries the message body; addErrorReport puts its error text here.
                this.properties["htmlCode"] = value;
            }
        }

        public string itemTitle
        {
            get
            {
                if (this.properties["itemTitle"] == null)
                {
                    this.properties["itemTitle"] = "";
                }
                return (string) this.properties["itemTitle"];
            }
            set
            {
                if (this.properties["itemTitle"] == null)
                {
                    this.properties["itemTitle"] = "";
                }
                this.properties["itemTitle"] = value;
            }
        }

        public string link
        {
            get
            {
                if (this.properties["link"] == null)
                {
                    this.properties["link"] = "";
                }
                return (string) this.properties["link"];
            }
            set
            {
                if (this.properties["link"] == null)
                {
                    this.properties["link"] = "";
                }
                this.properties["link"] = value;
            }
        }

        public string stream
        {
            get
            {
                if (this.properties["stream"] == null)
                {
                    this.properties["stream"] = "";
                }
                return (string) this.properties["stream"];
            }
            set
            {
                if (this.properties["stream"] == null)
                {
                    this.properties["stream"] = "";
                }
                this.properties["stream"] = value;
            }
        }

        /// <summary>
        /// Also used by ToString, so a missing recipient shows as "To :  :: title".
        /// </summary>
        public string toEmail
        {
            get
            {
                if (this.properties["toEmail"] == null)
                {
                    this.properties["toEmail"] = "";
                }
                return (string) this.properties["toEmail"];
            }
            set
            {
                if (this.properties["toEmail"] == null)
                {
                    this.properties["toEmail"] = "";
                }
                // Storing null here leaves ToString showing an empty recipient, because its read
                // through the getter restores "" first.
                this.properties["toEmail"] = value;
            }
        }

        public string userName
        {
            get
            {
                if (this.properties["userName"] == null)
                {
                    this.properties["userName"] = "";
                }
                return (string) this.properties["userName"];
            }
            set
            {
                if (this.properties["userName"] == null)
                {
                    this.properties["userName"] = "";
                }
                this.properties["userName"] = value;
            }
        }

        /// <summary>
        /// Like channelID, an absent value is stored and returned as -1.
        /// </summary>
        public int userID
        {
            get
            {
                if (this.properties["userID"] == null)
                {
                    // Same Add-based default as channelID; addErrorReport fills this from
                    // UserManager's UserID.
                    this.properties.Add("userID", -1);
                }
                return (int) this.properties["userID"];
            }
            set
            {
                if (this.properties["userID"] == null)
                {
                    this.properties.Add("userID", -1);
                }
                // The value is stored boxed as an int, so the getter's unboxing cast succeeds for
                // anything set here.
                this.properties["userID"] = value;
            }
        }
    }
}
