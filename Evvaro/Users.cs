/*
 * Stored profile for one account, holding its ID, name, password, email and two per-user flags.
 * All values live in one Hashtable, which is the only thing pickled, and each private m_ property
 * supplies a default the first time its key is missing. Setters here never save; UserManager,
 * which keeps these objects in its profileList, saves itself after changing them.
 */
using Pickle;
using System.Collections;
namespace Evvaro
{
  /// <summary>
  /// Profile class
  /// </summary>
  public class Users : IPickleable
  {
    #region "Pickle functions"
    /// <summary>
    /// Only the table is written, so any new setting must be kept as a key in it to survive a save.
    /// </summary>
    public void GetObjectData(Pickle.PickleWriter p)
    {
      p.Write(properties);
    }
    /// <summary>
    /// A loaded table that lacks a key gets that key's default on first access.
    /// </summary>
    public void SetObjectData(Pickle.PickleReader r)
    {
      properties = (Hashtable)r.Read();
    }

    #endregion

    private Hashtable properties = new Hashtable();
    /// <summary>
    /// Tells if adult content is allowed for this user
    /// </summary>
    public bool AllowAdult
    {
      get { return m_AllowAdult; }
      set { m_AllowAdult = value; }
    }


    #region "Properties"
    public bool RememberMyPassword
    {
      get { return m_RememberMyPassword; }
      set { m_RememberMyPassword = value; }
    }

    public int UserID
    {
      get { return m_UserID; }
      set { m_UserID = value; }
    }
    public string Username
    {
      get { return m_Username; }
      set { m_Username = value; }
    }
    public string Password
    {
      get
      {
        return m_Password;
      }
      set
      {
        m_Password = value;
      }
    }
    public string Email
    {
      get { return m_Email; }
      set { m_Email = value; }
    }
    #endregion

    /// <summary>
    /// The defaults are -1 for the ID, false for both flags and an empty string for text, and each
    /// getter stores its default into the table as it returns it.
    /// </summary>
    private int m_UserID
    {
      get
      {
        if (properties["m_UserID"] == null)
          properties.Add("m_UserID", -1);
        return ((int)properties["m_UserID"]);
      }
      set
      {
        if (properties["m_UserID"] == null)
          properties.Add("m_UserID", -1);
        properties["m_UserID"] = value;
      }
    }

    private bool m_AllowAdult
    {
      get
      {
        if (properties["m_AllowAdult"] == null)
          properties.Add("m_AllowAdult", false);
        return ((bool)properties["m_AllowAdult"]);
      }
      set
      {
        if (properties["m_AllowAdult"] == null)
          properties.Add("m_AllowAdult", false);
        properties["m_AllowAdult"] = value;
      }
    }

    /// <summary>
    /// Storing null makes the next read replace it with an empty string, so Username never returns
    /// null, which getProfile relies on when it calls Equals on it.
    /// </summary>
    private string m_Username
    {
      get
      {
        if (properties["m_Username"] == null)
          properties["m_Username"] = "";
        return ((string)properties["m_Username"]);
      }
      set
      {
        if (properties["m_Username"] == null)
          properties["m_Username"] = "";
        properties["m_Username"] = value;
      }
    }
    private string m_Password
    {
      get
      {
        if (properties["m_Password"] == null)
          properties["m_Password"] = "";
        return ((string)properties["m_Password"]);
      }
      set
      {
        if (properties["m_Password"] == null)
          properties["m_Password"] = "";
        properties["m_Password"] = value;
      }
    }
    private string m_Email
    {
      get
      {
        if (properties["m_Email"] == null)
          properties["m_Email"] = "";
        return ((string)properties["m_Email"]);
      }
      set
      {
        if (properties["m_Email"] == null)
          properties["m_Email"] = "";
        properties["m_Email"] = value;
      }
    }
    /// <summary>
    /// UserManager's getPassword reads this before it hands back the stored password.
    /// </summary>
    private bool m_RememberMyPassword
    {
      get
      {
        if (properties["m_RememberMyPassword"] == null)
          properties.Add("m_RememberMyPassword", false);
        return ((bool)properties["m_RememberMyPassword"]);
      }
      set
      {
        if (properties["m_RememberMyPassword"] == null)
          properties.Add("m_RememberMyPassword", false);
        properties["m_RememberMyPassword"] = value;
      }
    }

    public Users()
    {

    }
    /// <summary>
    /// Loads a profile from a file
    /// </summary>
    /// <param name="uselessToken"></param>
    public Users(PickleToken uselessToken)
    {
    }
  }
}
