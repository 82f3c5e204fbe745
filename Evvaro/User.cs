/*
 * Holds a user ID plus personal details; the constructor creates an empty UserPersonalInfos, so
 * getUser in UserManager can fill its fields directly.
 */
namespace Evvaro
{
  public class User
  {
    private int userIDField;
    
    private UserPersonalInfos personalInfosField;
    
    public User() {
      this.PersonalInfos = new UserPersonalInfos();
    }

    public int UserID {
      get { return this.userIDField; }
      set { this.userIDField = value; }
    }

    public UserPersonalInfos PersonalInfos {
      get { return this.personalInfosField; }
      set { this.personalInfosField = value; }
    }
  }
}
