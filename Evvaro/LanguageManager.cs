/*
 * Translates UI strings and keeps track of the application's current language for a Windows Forms
 * app. A single lazily created instance holds the active culture, which it first reads from the
 * application config. getString resolves resource strings in that culture. getAvailableLanguage
 * and SetLanguageMui both test a culture by looking up the resource "testString" for it, and treat
 * an exception as unsupported. The English display names must be the same in getAvailableLanguage,
 * isCurrentLanguage and SetLanguageMui, because they act as the keys that link the three.
 */
using System;
using System.Text;
using System.Globalization;
using System.Resources;

namespace Evvaro
{
    public class LanguageManager
    {
        /* -------------------------
         * Language / Translation
         * -------------------------*/
        private CultureInfo cultinfoLanguage;
        private static LanguageManager instance = null;


        /// <summary>
        /// Creates the instance on the first call, which runs the constructor's config read, and
        /// returns that same object on every later call.
        /// </summary>
        public static LanguageManager getInstance()
        {
            if (instance == null)
                instance = new LanguageManager();

            return instance;
        }

        /// <summary>
        /// Builds a ResourceManager over the "LanguageManager.Language" resources in this assembly
        /// and looks up the name in the active culture; a name with no entry yields null.
        /// </summary>
        public string getString(string name)
        {
            ResourceManager rm = new ResourceManager("LanguageManager.Language", typeof(LanguageManager).Assembly);
            return rm.GetString(name, GetLanguageMui());
        }

        private LanguageManager()
        {
            // Takes the culture code stored in config as-is; a code that CultureInfo does not
            // recognise throws here, so the exception surfaces from the first getInstance call.
            cultinfoLanguage = new CultureInfo(ConfigManager.getInstance().getApplicationConfig().CurrentLanguage);
        }
 
        public static event EventHandler languageChanged;

        
        /// <summary>
        /// Static, so it needs no instance and does not depend on the active culture.
        /// </summary>
        public static string[] getAvailableLanguage()
        {
            ResourceManager rm = new ResourceManager("LanguageManager.Language", typeof(LanguageManager).Assembly);
            System.Collections.ArrayList availableLanguage = new System.Collections.ArrayList();
            // The two arrays are parallel: index i pairs a code with its display name, so for
            // example index 1 pairs "fr" with "French", and both arrays must keep the same order
            // and length.
            string[] languageCode = {"en", "fr", "de", "it", "ru", "es", "zh-CHT", "zh-CHS" };
            string[] languageName = { "English", "French", "German", "Italian", "Russian", "Spanish", "Chinese Traditional", "Chinese Simplified" };

            for (int i = 0; i < languageCode.Length; i++)
            {
                try
                {
                    // Serves only as a probe, and the value is discarded: if the CultureInfo
                    // cannot be built or the lookup throws, the empty catch drops that language.
                    rm.GetString("testString", new CultureInfo(languageCode[i]));

                    availableLanguage.Add(languageName[i]);
                }
                catch { }
            }
            // Returns display names in array order, with only the languages whose probe passed; if
            // every probe fails, the result is an empty array.
            return (string[])availableLanguage.ToArray(typeof(string));
        }

        /// <summary>
        /// Maps a display name to its code and compares it with the active culture's Name, so with
        /// the culture "fr", "French" gives true and "English" gives false; a name not in the
        /// switch also gives false.
        /// </summary>
        public bool isCurrentLanguage(string language)
        {
            bool result = false;

            switch (language)
            {
                case "English":
                    if (cultinfoLanguage.Name == "en")
                        result = true;
                    break;

                case "French":
                    if (cultinfoLanguage.Name == "fr")
                        result = true;
                    break;

                case "German":
                    if (cultinfoLanguage.Name == "de")
                        result = true;
                    break;

                case "Italian":
                    if (cultinfoLanguage.Name == "it")
                        result = true;
                    break;

                case "Russian":
                    if (cultinfoLanguage.Name == "ru")
                        result = true;
                    break;

                case "Spanish":
                    if (cultinfoLanguage.Name == "es")
                        result = true;
                    break;

                case "Chinese Traditional":
                    if (cultinfoLanguage.Name == "zh-CHT")
                        result = true;
                    break;

                case "Chinese Simplified":
                    if (cultinfoLanguage.Name == "zh-CHS")
                        result = true;
                    break;
            }


            return result;
        }

        /// <summary>
        /// Accepts the same display names that getAvailableLanguage returns; any other string falls
        /// through the switch and changes nothing, with no message.
        /// </summary>
        public void SetLanguageMui(string language)
        {
            ResourceManager rm = new ResourceManager("LanguageManager.Language", typeof(LanguageManager).Assembly);

            switch (language)
            {
                case "English":

                    try
                    {
                        // Probing before any assignment means a failed probe leaves the field and
                        // the config unchanged, and the user gets the message instead.
                        rm.GetString("testString", new CultureInfo("en"));
                        
                        // Order within each case: set the culture used by later getString calls,
                        // then store the code in config, then save it so that the next constructor
                        // run starts in this language.
                        cultinfoLanguage = new CultureInfo("en");
                        ConfigManager.getInstance().getApplicationConfig().CurrentLanguage = "en";
                        ConfigManager.getInstance().saveConfig();
                    }
                    catch
                    {
                        // Every exception raised in the try, from the probe or from the config
                        // calls, ends here with this same message.
                        System.Windows.Forms.MessageBox.Show("This language is not supported on your device");
                    } 

                    break;
   
                case "French":

                    try
                    {
                        rm.GetString("testString", new CultureInfo("fr"));

                        cultinfoLanguage = new CultureInfo("fr");
                        ConfigManager.getInstance().getApplicationConfig().CurrentLanguage = "fr";
                        ConfigManager.getInstance().saveConfig();
                    }
                    catch
                    {
                        System.Windows.Forms.MessageBox.Show("This language is not supported on your device");
                    } 
                    break;

                case "German":

                    try
                    {
                        rm.GetString("testString", new CultureInfo("de"));

                        cultinfoLanguage = new CultureInfo("de");
                        ConfigManager.getInstance().getApplicationConfig().CurrentLanguage = "de";
                        ConfigManager.getInstance().saveConfig();
                    }
                    catch
                    {
                        System.Windows.Forms.MessageBox.Show("This language is not supported on your device");
                    } 

                    break;

                case "Italian":
                     
                    try
                    {
                        rm.GetString("testString", new CultureInfo("it"));

                        cultinfoLanguage = new CultureInfo("it");
                        ConfigManager.getInstance().getApplicationConfig().CurrentLanguage = "it";
                        ConfigManager.getInstance().saveConfig();
                    }
                    catch
                    {
                        System.Windows.Forms.MessageBox.Show("This language is not supported on your device");
                    } 
                    break;

                case "Russian":
                     
                    try
                    {
                        rm.GetString("testString", new CultureInfo("ru"));

                        cultinfoLanguage = new CultureInfo("ru");
                        ConfigManager.getInstance().getApplicationConfig().CurrentLanguage = "ru";
                        ConfigManager.getInstance().saveConfig();
                    }
                    catch
                    {
                        System.Windows.Forms.MessageBox.Show("This language is not supported on your device");
                    } 
                    break;

                case "Spanish":
                     
                    try
                    {
                        rm.GetString("testString", new CultureInfo("es"));

                        cultinfoLanguage = new CultureInfo("es");
                        ConfigManager.getInstance().getApplicationConfig().CurrentLanguage = "es";
                        ConfigManager.getInstance().saveConfig();
                    }
                    catch
                    {
                        System.Windows.Forms.MessageBox.Show("This language is not supported on your device");
                    } 
                    break;

                case "Chinese Traditional":

                    try
                    {
                        rm.GetString("testString", new CultureInfo("zh-CHT"));

                        cultinfoLanguage = new CultureInfo("zh-CHT");
                        ConfigManager.getInstance().getApplicationConfig().CurrentLanguage = "zh-CHT";
                        ConfigManager.getInstance().saveConfig();
                    }
                    catch
                    {
                        System.Windows.Forms.MessageBox.Show("This language is not supported on your device");
                    } 
                    break;

                case "Chinese Simplified":

                    try
                    {
                        rm.GetString("testString", new CultureInfo("zh-CHS"));

                        cultinfoLanguage = new CultureInfo("zh-CHS");
                        ConfigManager.getInstance().getApplicationConfig().CurrentLanguage = "zh-CHS";
                        ConfigManager.getInstance().saveConfig();
                    }
                    catch
                    {
                        System.Windows.Forms.MessageBox.Show("This language is not supported on your device");
                    } 

                    break;
            }


            
        }

        /// <summary>
        /// Returns the field itself, not a copy; getString uses it, and callers see the result of
        /// the last successful SetLanguageMui.
        /// </summary>
        public CultureInfo GetLanguageMui()
        {
            return cultinfoLanguage;
        }
    }
}
