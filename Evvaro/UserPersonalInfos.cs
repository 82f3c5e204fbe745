/*
 * Plain data holder for a user's personal details, where every string starts as empty, so readers
 * never meet null until something assigns it. UserManager copies it field by field to and from the
 * web service's own user type, so a new field here is neither sent nor received until those copies
 * include it.
 */
using System;

namespace Evvaro
{
  public class UserPersonalInfos
  {

    /// <summary>
    /// Male, not NotAvailable, is the starting value of sexField, and UserManager turns anything
    /// but Male into Female when converting.
    /// </summary>
    public enum UserSex
    {
      NotAvailable = 0,
      Male = 1,
      Female = 2
    }

    private string usernameField = "";
    private string passwordField = "";
    private string firstNameField = "";
    private string lastNameField = "";
    /// <summary>
    /// Set when the object is built, so an instance that never receives a birth date reports its
    /// creation time.
    /// </summary>
    private System.DateTime birthDateField = DateTime.Now;
    /// <summary>
    /// Age is stored separately and never computed from BirthDate here.
    /// </summary>
    private int ageField = 0;
    private UserSex sexField = UserSex.Male;
    private string streetField = "";
    private string cityField = "";
    private string stateField = "";
    private string countryField = "";
    private string postalCodeField = "";
    private string emailField = "";
    private string deviceField = "";
    /// <summary>
    /// Left at default(DateTime), like the two flags below at false, since none of them has an
    /// initialiser.
    /// </summary>
    private System.DateTime registrationDateField;
    private bool activeField;
    private bool activatedField;

    public UserPersonalInfos()
    {
    }

    /// <summary>
    /// Setters accept null; only the initial values guarantee an empty string.
    /// </summary>
    public string Username
    {
      get { return this.usernameField; }
      set { this.usernameField = value; }
    }

    public string Password
    {
      get { return this.passwordField; }
      set { this.passwordField = value; }
    }

    public string FirstName
    {
      get { return this.firstNameField; }
      set { this.firstNameField = value; }
    }

    public string LastName
    {
      get { return this.lastNameField; }
      set { this.lastNameField = value; }
    }

    public System.DateTime BirthDate
    {
      get { return this.birthDateField; }
      set { this.birthDateField = value; }
    }

    public int Age
    {
      get { return this.ageField; }
      set { this.ageField = value; }
    }

    public UserSex Sex
    {
      get { return this.sexField; }
      set { this.sexField = value; }
    }

    public string Street
    {
      get { return this.streetField; }
      set { this.streetField = value; }
    }

    public string City
    {
      get { return this.cityField; }
      set { this.cityField = value; }
    }

    public string State
    {
      get { return this.stateField; }
      set { this.stateField = value; }
    }

    public string Country
    {
      get { return this.countryField; }
      set { this.countryField = value; }
    }

    public string PostalCode
    {
      get { return this.postalCodeField; }
      set { this.postalCodeField = value; }
    }

    public string Email
    {
      get { return this.emailField; }
      set { this.emailField = value; }
    }

    public string Device
    {
      get { return this.deviceField; }
      set { this.deviceField = value; }
    }

    public System.DateTime RegistrationDate
    {
      get { return this.registrationDateField; }
      set { this.registrationDateField = value; }
    }

    public bool Active
    {
      get { return this.activeField; }
      set { this.activeField = value; }
    }

    public bool Activated
    {
      get { return this.activatedField; }
      set { this.activatedField = value; }
    }
  }
}
