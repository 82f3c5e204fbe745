/*
 * Runs a three-step registration wizard as a chain of modal dialogs and returns whether an account
 * was created on the server. A step counter picks which dialog to show. OK moves forward, and
 * Cancel moves back one step, or quits from the first step. Values typed so far live in local
 * variables and are copied into each new dialog, so going back and forth keeps them. When the
 * third step is confirmed, the collected data goes to the user manager's register call. A failure
 * shows a message and the loop shows the third step again with the same values.
 */
using System;
using System.Windows.Forms;

namespace GUILibrary
{
    public class UserRegister
    {
        /// <summary>
        /// Returns true only after the register call finishes without throwing, and false when the
        /// first dialog is cancelled.
        /// </summary>
        public static bool proceed()
        {
            // Step number from 1 to 3. Example: OK on step 1 gives 2, Cancel on step 2 gives 1,
            // and Cancel on step 1 sets exit instead of going to 0.
            int counter = 1;
            string uname = "";
            string pass = "";
            string fName = "";
            string lName = "";
            string email = "";
            // The default birth date is today's month and day (kept within that month's length),
            // thirty years back, so in year Y the dialog opens on Y-30.
            int year = DateTime.Now.Year-30;
            int month = DateTime.Now.Month;
            int day = Math.Min(DateTime.Now.Day, DateTime.DaysInMonth(year, month));
            string city = "";
            string country = "Canada";
            string gender = "Male";

            bool success = false;
            bool exit = false;

            // A failed registration leaves both flags false and the counter at 3, so the last
            // dialog is shown again.
            while (!exit && !success)
            {
                switch (counter)
                {
                    case 1:
                        {
                            Register reg = new Register();
                            // Prefilled from earlier input, so returning here from step 2 keeps
                            // what was typed.
                            reg.Username = uname;
                            reg.Password = pass;

                            if (reg.ShowDialog() == DialogResult.OK)
                            {
                                uname = reg.Username;
                                pass = reg.Password;
                                counter++;
                            }
                            else
                            {
                                exit = true;
                            }
                            // A fresh dialog is created on every pass, so each one is disposed
                            // once its values have been read.
                            reg.Dispose();
                            break;
                        }
                    case 2:
                        {
                            Register2 reg = new Register2();
                            reg.FirstName = fName;
                            reg.LastName = lName;
                            reg.Email = email;

                            if (reg.ShowDialog() == DialogResult.OK)
                            {
                                fName = reg.FirstName;
                                lName = reg.LastName;
                                email = reg.Email;
                                counter++;
                            }
                            else
                            {
                                // Cancel on this step acts as Back rather than ending the wizard.
                                counter--;
                            }
                            reg.Dispose();
                            break;
                        }
                    case 3:
                        {
                            Register3 reg = new Register3();
                            reg.BirthDateDay = day;
                            reg.BirthDateMonth = month;
                            reg.BirthDateYear = year;
                            reg.City = city;
                            reg.Country = country;
                            reg.Gender = gender;

                            if (reg.ShowDialog() == DialogResult.OK)
                            {
                                day = reg.BirthDateDay;
                                month = reg.BirthDateMonth;
                                year = reg.BirthDateYear;
                                city = reg.City;
                                country = reg.Country;
                                gender = reg.Gender;

                                // Built from the values the third dialog returned.
                                DateTime birthdate = new DateTime(year, month, day);

                                Cursor.Current = Cursors.WaitCursor;

                                // Only the exact string "Male" gives true; any other gender value
                                // gives false.
                                bool male = true;
                                if (gender != "Male")
                                    male = false;

                                try
                                {
                                    // Empty strings go in the four remaining string positions;
                                    // only the collected fields carry data.
                                    Evvaro.UserManager.getInstance().register(uname, pass, fName,
                                        lName, email, birthdate, male, "", "", city, country, "", "");

                                    Cursor.Current = Cursors.Default;

                                    success = true;
                                }
                                catch (Exception ex)
                                {
                                    Cursor.Current = Cursors.Default;

                                    // Errors are sorted by searching the exception message for
                                    // known text. The first two matches both report a missing
                                    // connection, a duplicate account is recognised from the
                                    // server's message text, and anything else shows the raw
                                    // message.
                                    if (ex.Message.IndexOf("Web Exception") != -1)
                                    {
                                        MessageBox.Show("You don't seem to have an Internet Connection",
                                            "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning,
                                            MessageBoxDefaultButton.Button1);
                                    }
                                    else if (ex.Message.IndexOf("Could not find resource assembly") != -1)
                                    {
                                        MessageBox.Show("You don't seem to have an Internet Connection",
                                            "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning,
                                            MessageBoxDefaultButton.Button1);
                                    }
                                    else if (ex.Message.IndexOf("Server was unable to process request. ---> Login Informations already exist!") != -1)
                                    {
                                        MessageBox.Show("The Username you have enter is already taken",
                                            "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning,
                                            MessageBoxDefaultButton.Button1);
                                    }
                                    else
                                    {
                                        MessageBox.Show("Error: \r\n " + ex.Message, "Error", MessageBoxButtons.OK,
                                            MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                                    }
                                }
                            }
                            else
                            {
                                counter--;
                            }
                            reg.Dispose();
                            break;
                        }
                }
            }

            if (success)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Private, so no instances can be created; proceed is static.
        /// </summary>
        private UserRegister()
        {
        }
    }
}
