/*
 * Keeps the device's current login and a list of known profiles, and persists both by pickling a
 * single Hashtable to a file next to the running assembly. getInstance loads that file on first
 * use, or starts empty when loading fails, and every private m_ setter writes to the Hashtable and
 * saves at once. register, login and activateNoUserMode set the active user from a web service
 * result or a stored Users profile, then raise userLoggedIn through throwLogin. logout resets the
 * ID to -1 and raises userLoggedOut. saveUser and getUser copy personal details between the local
 * User type and the web service's User type.
 */
using System;
using System.Collections;
using Pickle;
using System.Reflection;
using System.IO;
using Evvaro.EvvaroWS;

namespace Evvaro
{
  public class UserManager : IPickleable
  {
    /// <summary>
    /// Relative to the directory that holds the executing assembly; save and load combine the two,
    /// so the file sits wherever the assembly runs from.
    /// </summary>
    public const string fileName = "DataFiles/usermanager.bin";

    #region "Pickle functions"
    /// <summary>
    /// Only the properties Hashtable is written, so every persisted value, profileList included,
    /// must live in that table rather than in ordinary fields.
    /// </summary>
    public void GetObjectData(Pickle.PickleWriter p)
    {
      p.Write(properties);
    }
    /// <summary>
    /// Replaces the whole table with the one read back; any key missing from it falls back to the
    /// default its m_ getter supplies.
    /// </summary>
    public void SetObjectData(Pickle.PickleReader r)
    {
      properties = (Hashtable)r.Read();
    }
    #endregion
    #region "delegates"

    public delegate void UserLogin(int userID);
    public delegate void UserLogout();
    #endregion
    #region "events"

    public event UserLogin userLoggedIn;
    public event UserLogout userLoggedOut;
    #endregion

    /// <summary>
    /// Backing store for all persistent state, keyed by "profileList", "m_Email", "m_Password",
    /// "m_Username" and "m_UserID".
    /// </summary>
    private Hashtable properties = new Hashtable();

    #region "class properties"
    /// <summary>
    /// Single shared instance, set either by load or by the fallback in getInstance.
    /// </summary>
    private static UserManager instance;
    public int UserID
    {
      get { return m_UserID; }
    }
    public string Username
    {
      get { return m_Username; }
    }
    public string Password
    {
      get { return m_Password; }
    }
    public string Email
    {
      get { return m_Email; }
    }
    #endregion

    public void logout()
    {
      #region "Create a new blank user"
      // -1 is the no-user marker that isUserLoggedIn and throwLogin check; each of these
      // assignments saves on its own through the m_ setters.
      m_UserID = -1;
      m_Username = "";
      m_Password = "";
      m_Email = "";
      #endregion

      // profileList is left as it is, so login can later restore this user from the stored profile
      // without the web service.
      userLoggedOut();
      save();
    }

    /// <summary>
    /// Loads the user manager from a file
    /// </summary>
    /// <param name="uselessToken"></param>
    public UserManager(Pickle.PickleToken uselessToken)
    {
    }
    private UserManager()
    {
    }

    /// <summary>
    /// Hands this object and the combined path to Serializer.serializeObject; it is called after
    /// nearly every change, so the file follows the in-memory state.
    /// </summary>
    public void save()
    {
      string CodeBase = Assembly.GetExecutingAssembly().Location;
      string directory = Path.GetDirectoryName(CodeBase);

      Serializer.serializeObject(Path.Combine(directory, fileName), this);
    }

    /// <summary>
    /// Reads the flag from the stored profile that matches the current username; false when there
    /// is no such profile, for example after logout empties the username.
    /// </summary>
    public bool isAdultAllowed()
    {
      Users u = getProfile(m_Username);
      return u != null && u.AllowAdult;

    }
    /// <summary>
    /// With no matching profile the value is dropped, but the manager still saves.
    /// </summary>
    public void setAdultAllowed(bool val)
    {
      Users u = getProfile(m_Username);
      if (u != null)
        u.AllowAdult = val;
      save();
    }
    public bool isUserTemporary()
    {
      return Utils.PocketGuid.IsTemporaryUser(m_Username);
    }

    /// <summary>
    /// Any failure here, including a missing file, is caught by getInstance, which then starts with
    /// an empty manager.
    /// </summary>
    private static void load()
    {
      string CodeBase = Assembly.GetExecutingAssembly().Location;
      string directory = Path.GetDirectoryName(CodeBase);

      object o = Serializer.deserializeObject(Path.Combine(directory, fileName));
      // Guards the cast below; a file that holds some other type is rejected through the same
      // exception path.
      if (o.GetType() != typeof(UserManager))
      {
        throw new Exception("Error in file");
      }
      instance = (UserManager)o;
      #region "Perform login to WS"
      // Announces the restored user, so subscribers learn of a saved login without calling login
      // again; throwLogin does nothing when the saved ID is -1.
      instance.throwLogin();
      #endregion
    }

    /// <summary>
    /// Unlike activateNoUserMode, this always registers a fresh temporary account, even when one is
    /// already in profileList.
    /// </summary>
    public void forceNewNoUser()
    {
      string username = Utils.PocketGuid.generateTemporaryUsername();

      // Caps the name at 50 characters before registering, so a 60-character name keeps its first
      // 50; the password is a new GUID string.
      if(username.Length>50)
        username = username.Substring(0,50);
      string password = Utils.PocketGuid.NewGuid().ToString();

      register(username,
        password,
        "N/A",
        "N/A",
       "Not@Available.Com",
        DateTime.Now,
        true,
        "",
        "",
      "TemporaryUser",
      "TemporaryUser", "", "");
    }

    /// <summary>
    /// Sets the no user operating mode
    /// </summary>
    public void activateNoUserMode()
    {
      // Reuses the first stored temporary profile if there is one, so repeated calls do not
      // register a new account with the web service each time.
      Users temporaryUser = getTemporaryUser();
      if (temporaryUser == null)
      {
        string username = Utils.PocketGuid.generateTemporaryUsername();
        if (username.Length > 50)
          username = username.Substring(0, 50);
        string password = Utils.PocketGuid.NewGuid().ToString();

        register(username,
          password,
     "N/A",
     "N/A",
    "Not@Available.Com",
     DateTime.Now,
     true,
     "",
     "",
   "TemporaryUser",
    "TemporaryUser",
    "",
    "");
      }
      else
        setAsActiveUser(temporaryUser);
    }

    /// <summary>
    /// Linear scan of profileList that returns the first profile whose name IsTemporaryUser
    /// accepts, or null.
    /// </summary>
    private Users getTemporaryUser()
    {
      Users u=null;
      foreach (Users temp in profileList)
      {
        if (Utils.PocketGuid.IsTemporaryUser(temp.Username))
        {
          u = temp;
          break;
        }
      }
      return u;
    }

    #region "Profiles management"

    /// <summary>
    /// Case-sensitive exact match on Username where the first hit wins; returns null when absent,
    /// and callers check for that before use.
    /// </summary>
    private Users getProfile(string username)
    {
      Users userInfo = null;
      foreach (Users u in profileList)
      {
        if (u.Username.Equals(username))
        {
          userInfo = u;
          break;
        }
      }
      return userInfo;
    }

    private bool isProfileInList(string username)
    {
      bool found = false;
      foreach (Users u in profileList)
      {
        if (u.Username.Equals(username))
        {
          found = true;
          break;
        }
      }

      return found;
    }

    /// <summary>
    /// Creates and stores an empty list on first access, so callers never see null and whatever
    /// they add lands in the persisted table.
    /// </summary>
    private ArrayList profileList
    {
      get
      {
        if (properties["profileList"] == null)
          properties.Add("profileList", new ArrayList());
        return ((ArrayList)properties["profileList"]);
      }
    }
    /// <summary>
    /// The getter writes an empty string into the table on first read; the setter saves the whole
    /// manager on every assignment.
    /// </summary>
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
        save();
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
        save();
      }
    }
    /// <summary>
    /// This value drives the getProfile lookups in isAdultAllowed, setAdultAllowed and saveUser.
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
        save();
      }
    }
    /// <summary>
    /// Defaults to -1, the no-user marker, when the key is absent; the stored value is unboxed as
    /// int, so this key must only ever hold an int.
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
        save();
      }
    }
    #endregion

    /// <summary>
    /// On the first call this loads from disk, and any exception from load leaves a new empty
    /// manager instead.
    /// </summary>
    public static UserManager getInstance()
    {
      if (instance == null)
      {
        try
        {
          load();
        }
        catch (Exception)
        {
          instance = new UserManager();

        }
      }
      return instance;
    }

    /// <summary>
    /// Each m_ assignment saves separately, then the whole manager saves once more, all before the
    /// login event fires, so subscribers see the updated state.
    /// </summary>
    private void setAsActiveUser(Users user)
    {
      m_Email = user.Email;
      m_Password = user.Password;
      m_UserID = user.UserID;
      m_Username = user.Username;
      save();

      #region "Throw login event"
      throwLogin();
      #endregion
    }
    /// <summary>
    /// The web service assigns the ID; its exceptions reach the caller, and the active user fields
    /// only change after it returns.
    /// </summary>
    public void register(string username, string password, string firstname, string lastname, string email, DateTime birthDate, bool isMale, string phoneNumber, string street, string city, string country, string zip, string state)
    {
      int id = WebServiceManager.getInstance().registerUser(username, password, firstname, lastname, email, birthDate, isMale, phoneNumber, "H20", street, city, country, zip, state);
      this.m_Email = email;
      this.m_Username = username;
      this.m_Password = password;
      this.m_UserID = id;

      #region "Update profileList"
      // An existing profile with the same name is left unchanged, its stored password included.
      if (!isProfileInList(username))
      {
        Users u = new Users();
        u.Email = m_Email;
        u.Username = m_Username;
        u.Password = m_Password;
        u.UserID = m_UserID;
        profileList.Add(u);
      }
      #endregion
      save();

      #region "Throw login event"
      throwLogin();
      #endregion
    }

    /// <summary>
    /// Returns true if the user is logged in and a prifile is set in the object,
    /// false otherwise
    /// </summary>
    public bool isUserLoggedIn()
    {

      // Raises userLoggedIn again as a side effect each time it reports true.
      if (m_UserID == -1)
        return false;
      else
      {
        #region "Perform login to WS"
        throwLogin();
        #endregion

        return true;
      }
    }
    /// <summary>
    /// Throws login to WS server
    /// </summary>
    protected void throwLogin()
    {
      // Any exception is swallowed, whether it comes from a handler or from invoking the event
      // with no handler attached, so callers never see notification failures.
      try
      {
        if (m_UserID != -1)
          userLoggedIn(m_UserID);
      }
      catch
      { }
    }

    /// <summary>
    /// logs in a user and returns true if ok, false otherwise
    /// </summary>
    /// <returns></returns>
    public bool login(string Login, string password)
    {
      #region "If the user is in the known profiles"
      // A known profile is checked only against the locally stored password, so a wrong password
      // returns false without asking the web service.
      if (isProfileInList(Login))
      {
        Users userInfo = getProfile(Login);

        if (password.Equals(userInfo.Password))
        {
          setAsActiveUser(userInfo);
          return true;
        }
        else
          return false;
      }
      #endregion
      #region "Else, perform query"
      else
      {
        try
        {
          // -1 from the service means the credentials were rejected; network or service exceptions
          // also end up as false through the catch below.
          int id = WebServiceManager.getInstance().getUserID(Login, password);
          if (id == -1)
            return false;

          m_Email = WebServiceManager.getInstance().getUserEmail(id);
          m_Username = Login;
          m_Password = password;
          m_UserID = id;

          Users userInfos = new Users();
          userInfos.Email = m_Email;
          userInfos.Password = m_Password;
          userInfos.Username = m_Username;
          userInfos.UserID = m_UserID;

          // Added with RememberMyPassword false, so getPassword returns an empty string for this
          // user until setRememberMyPassword is called.
          profileList.Add(userInfos);

          save();
          throwLogin();
          return true;
        }
        catch (Exception)
        {
          return false;
        }
      }
      #endregion
    }

    /// <summary>
    /// False for an unknown username as well as when the flag is off.
    /// </summary>
    public bool getRememberMyPassword(string username)
    {
      bool returnValue = false;
      Users u = getProfile(username);
      if (u != null)
        returnValue = u.RememberMyPassword;

      return returnValue;
    }

    public void setRememberMyPassword(string username, bool Remember)
    {
      Users u = getProfile(username);
      if (u != null)
        u.RememberMyPassword = Remember;
      save();
    }

    /// <summary>
    /// Hands back the stored password only when RememberMyPassword is set; otherwise, or for an
    /// unknown name, it returns an empty string.
    /// </summary>
    public string getPassword(string username)
    {
      string returnValue = "";

      Users u = getProfile(username);
      if (u != null && u.RememberMyPassword)
        returnValue = u.Password;
      return returnValue;
    }

    /// <summary>
    /// Returns the list of profiles
    /// </summary>
    /// <returns></returns>
    public string[] getProfiles()
    {
      ArrayList usernames = new ArrayList();
      foreach (Users user in profileList)
      {
        // Temporary accounts from the no-user mode are left out of the returned names.
        if (!Utils.PocketGuid.IsTemporaryUser(user.Username))
          usernames.Add(user.Username);
      }
      return (string[])usernames.ToArray(typeof(string));
    }

    #region "Save user infos on WS server"
    /// <summary>
    /// Sends the details of u under the active user's ID, not any ID that u carries; Username,
    /// Street, State and PostalCode are not copied.
    /// </summary>
    public void saveUser(User u)
    {
      EvvaroWS.User userWS = new Evvaro.EvvaroWS.User();
      userWS.PersonalInfos = new Evvaro.EvvaroWS.UserPersonalInfos();
      userWS.UserID = this.UserID;
      userWS.PersonalInfos.Email = u.PersonalInfos.Email;
      userWS.PersonalInfos.Password = u.PersonalInfos.Password;
      userWS.PersonalInfos.FirstName = u.PersonalInfos.FirstName;
      userWS.PersonalInfos.LastName = u.PersonalInfos.LastName;
      userWS.PersonalInfos.City = u.PersonalInfos.City;
      userWS.PersonalInfos.Country = u.PersonalInfos.Country;
      // Any Sex other than Male, NotAvailable included, is sent as Female.
      if (u.PersonalInfos.Sex == UserPersonalInfos.UserSex.Male)
        userWS.PersonalInfos.Sex = Evvaro.EvvaroWS.UserSex.Male;
      else
        userWS.PersonalInfos.Sex = Evvaro.EvvaroWS.UserSex.Female;

      userWS.PersonalInfos.BirthDate = u.PersonalInfos.BirthDate;

      WebServiceManager.getInstance().setUser(userWS);
      // The device keeps a changed password too, so the next login takes it.
      m_Password = u.PersonalInfos.Password;
      Users profile = getProfile(m_Username);
      if (profile != null)
        profile.Password = m_Password;
      save();
    }
    #endregion
    #region "get userfrom service"
    public User getUser()
    {

      // Fetches by the active UserID, so with no user logged in it asks for ID -1.
      Evvaro.EvvaroWS.User userWS = WebServiceManager.getInstance().getUser(this.UserID);
      User u = new User();

      u.PersonalInfos.Username = userWS.PersonalInfos.Username;
      u.PersonalInfos.Email = userWS.PersonalInfos.Email;
      u.PersonalInfos.Password = userWS.PersonalInfos.Password;
      u.PersonalInfos.FirstName = userWS.PersonalInfos.FirstName;
      u.PersonalInfos.LastName = userWS.PersonalInfos.LastName;
      u.PersonalInfos.City = userWS.PersonalInfos.City;
      u.PersonalInfos.Country = userWS.PersonalInfos.Country;
      if (userWS.PersonalInfos.Sex == Evvaro.EvvaroWS.UserSex.Male)
        u.PersonalInfos.Sex = UserPersonalInfos.UserSex.Male;
      else
        u.PersonalInfos.Sex = UserPersonalInfos.UserSex.Female;

      // Street, State, PostalCode, Age and the other fields not set here keep the defaults
      // UserPersonalInfos gives them.
      u.PersonalInfos.BirthDate = userWS.PersonalInfos.BirthDate;

      return u;
    }
    #endregion
  }
}
