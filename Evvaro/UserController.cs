/*
 * Wraps the UserManager singleton for stored login profiles, remembered passwords, login state and
 * the user profile. A successful performLogin at once syncs the channel hub with the web for the
 * new user ID, while a failed one returns false with no sync. LogoutUser ends the session first
 * and then flushes the ChannelManager.
 */
namespace Evvaro
{
  public class UserController
  {
    private UserManager userManager;

    public UserController()
    {
      userManager = UserManager.getInstance();
    }
    public string[] getAvailableLogin()
    {
      return userManager.getProfiles();
    }
    public string getPassword(string username)
    {
      return userManager.getPassword(username);
    }
    public void setRememberMyPassword(string username, bool remember)
    {
      userManager.setRememberMyPassword(username, remember);
    }

    public bool performLogin(string userName, string password)
    {
      ChannelManager chanManager;
      bool returnVal =userManager.login(userName,password);
	  // if login succeded, sync to hub
	  if(returnVal)
	  {
	    chanManager = ChannelManager.getInstance();
	    // Must not check for connexion since we just logged in and it doesn't work for the server
        chanManager.SyncMyHubWithWeb(false, userManager.UserID);
	  }
      return returnVal;
    }
    public bool getRememberMyPassword(string username)
    {
      return userManager.getRememberMyPassword(username);
    }

    public bool isLoggedIn()
    {
      return userManager.isUserLoggedIn();
    }

	public bool isTemporaryUser()
	{
	  return userManager.isUserTemporary();

	}
    public void LogoutUser()
    {
      userManager.logout();
      // Runs after logout, so the flush happens once the user is no longer logged in.
      ChannelManager.getInstance().flush();
    }
    public User getUserProfile()
    {
      return userManager.getUser();
    }

  	public void saveUserProfile(User currentUser)
    {
      userManager.saveUser(currentUser);
    }

  }
}
