/*
 * Lists a channel's purchase offers and an optional free trial, shows the user's balance and the
 * balance left after the chosen option, and on confirmation subscribes or starts the trial through
 * WebServiceManager. The constructor fetches the balance and offers, then builds either one
 * RadioButton per offer or, on smartphones, a single ComboBox, stacking them under lblChannelNames
 * and moving the remaining-balance labels beneath them. Both selection handlers parse the price
 * back out of the displayed text, and menuItem1_Click finds the offer id by rebuilding the same
 * "name - price$" text and comparing, so that format must stay identical in all three places.
 * Success closes the form with DialogResult Yes.
 */
using System;
using System.Drawing;
using System.Text;
using OpenNETCF;
using OpenNETCF.ComponentModel;
using OpenNETCF.Windows.Forms;
using System.Windows.Forms;
using Evvaro;

namespace GUILibrary.Forms
{
    /// <summary>
    /// Summary description for Buy.
    /// </summary>
    public class Buy : System.Windows.Forms.Form
    {
        private MenuItem menuItem1;
        private MenuItem menuItem2;
        private Label label1;
        private Label lblCurrentBalance;
        private Label lblChannelNames;
        private Label label2;
        private Label lblRemainingBalance;
        private ComboBox cboOptions;
        private MainMenu mainMenu1;


        /// <summary>
        /// Set by the constructor and read again by menuItem1_Click to reload offers and call the
        /// web service.
        /// </summary>
        private int ChannelID = -1;
        /// <summary>
        /// Stays 0.0 if the balance request fails, so every offer with a positive price then counts
        /// as unaffordable.
        /// </summary>
        private double currentBalance = 0.0;

        public Buy(int channel)
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Buy));
            bool isFundsInsuffisant = false;
            try
            {
                InitializeComponent();
                this.ChannelID = channel;
                try
                {
                    // Own try block: a failed balance request only warns and construction
                    // continues.
                    currentBalance = WebServiceManager.getInstance().getCurrentBalance(UserManager.getInstance().UserID);
                }
                catch
                {
                    MessageBox.Show(resources.GetString("Warning1", LanguageManager.getInstance().GetLanguageMui()));
                }
                // A failure here falls through to the outer catch, which makes the form close on
                // load.
                ChannelOffer[] offers = ChannelManager.getInstance().getChannel(channel).getOffers();
                // y is the running top coordinate; each added control advances it by its height
                // plus a 2-pixel gap.
                int y = lblChannelNames.Bottom + 2;
                // The same platform test is repeated in menuItem1_Click, which relies on it to
                // know whether to read radio buttons or cboOptions.
                if (EnvironmentEx.PlatformName.ToLower() != "smartphone")
                {
                    for (int i = 0; i < offers.Length; i++)
                    {
                        RadioButton c = new RadioButton();
                        // Display format shared with the parsers and matcher, e.g. name "Basic"
                        // price 5 gives "Basic - 5$".
                        c.Text = offers[i].name + " - " + offers[i].price + "$";
                        // An unaffordable offer is shown but disabled so it cannot be checked; the
                        // flag triggers a single warning after layout.
                        if (offers[i].price > currentBalance)
                        {
                            c.Enabled = false;
                            isFundsInsuffisant = true;
                        }
                        c.ForeColor = Color.Navy;
                        c.Font = lblRemainingBalance.Font;
                        c.Size = new Size(lblChannelNames.Width - 5, lblChannelNames.Height);
                        c.Location = new Point(5, y);

                        this.Controls.Add(c);
                        c.CheckedChanged += new EventHandler(radioBTN_CheckedChanged);
                        y += c.Height + 2;
                    }
                    // Failures of the trial queries are swallowed, so the trial option is simply
                    // left out.
                    try
                    {
                        if (WebServiceManager.getInstance().isChannelTrialAvailable(channel, UserManager.getInstance().UserID))
                        {
                            RadioButton c = new RadioButton();
                            int trialNbDays = WebServiceManager.getInstance().getChannelTrialsDays(ChannelID);
                            // The " - 0$" suffix makes the handlers parse a price of 0; the
                            // DaysTrial text is what menuItem1_Click searches for to recognise the
                            // trial.
                            c.Text = trialNbDays + resources.GetString("DaysTrial", LanguageManager.getInstance().GetLanguageMui()) + " - 0$";
                            c.ForeColor = Color.Navy;
                            c.Font = lblRemainingBalance.Font;
                            c.Size = new Size(lblChannelNames.Width - 5, lblChannelNames.Height);
                            c.Location = new Point(5, y);
                            this.Controls.Add(c);
                            c.CheckedChanged += new EventHandler(radioBTN_CheckedChanged);
                            y += c.Height + 2;
                        }
                    }
                    catch { }
                }
                else
                {
                    // cboOptions is only created on this branch.
                    this.cboOptions = new ComboBox();
                    this.cboOptions.SelectedIndexChanged += new EventHandler(cboOptions_SelectedIndexChanged);
                    this.cboOptions.ForeColor = Color.Navy;
                    this.cboOptions.Font = lblRemainingBalance.Font;

                    for (int i = 0; i < offers.Length; i++)
                    {
                        cboOptions.Items.Add(offers[i].name + " - " + offers[i].price + "$");
                        // Unaffordable entries stay selectable in the combo box; menuItem1_Click
                        // rejects them on confirmation.
                        if (offers[i].price > currentBalance)
                            isFundsInsuffisant = true;
                    }
                    cboOptions.Size = new Size(lblChannelNames.Width, cboOptions.Height);
                    cboOptions.Location = new Point(5, y);
                    this.Controls.Add(cboOptions);
                    y += cboOptions.Height + 2;
                    try
                    {
                        if (WebServiceManager.getInstance().isChannelTrialAvailable(channel, UserManager.getInstance().UserID))
                        {
                            int trialNbDays = WebServiceManager.getInstance().getChannelTrialsDays(ChannelID);
                            this.cboOptions.Items.Add(trialNbDays + resources.GetString("DaysTrial", LanguageManager.getInstance().GetLanguageMui()) + " - 0$");
                        }
                    }
                    catch { }
                }
                // Moves the remaining-balance caption and value below the last option, whose
                // bottom y now marks.
                this.label2.Location = new Point(this.label2.Location.X, y);
                this.lblRemainingBalance.Location = new Point(this.lblRemainingBalance.Location.X, label2.Bottom + 2);
                this.lblChannelNames.Text = ChannelManager.getInstance().getChannel(channel).Name + " " + resources.GetString("Offers") + " :";
                this.lblCurrentBalance.Text = this.currentBalance + "$";
                this.lblRemainingBalance.Text = this.currentBalance + "$";
                // One message however many offers exceed the balance; the cursor is reset first so
                // it is not left busy behind the message box.
                if (isFundsInsuffisant)
                {
                    Cursor.Current = Cursors.Default;
                    MessageBox.Show(resources.GetString("NoMoney", LanguageManager.getInstance().GetLanguageMui()));
                }

            }
            catch (System.Exception)
            {
                Cursor.Current = Cursors.Default;
                MessageBox.Show(resources.GetString("NeedInternetBuy", LanguageManager.getInstance().GetLanguageMui()));
                // A form can't be closed before it is shown: it closes as soon as it loads.
                this.Load += new System.EventHandler(this.menuItem2_Click);
            }
            // Runs after all dynamic controls exist so they are scaled too, on both the success
            // and failure paths.
            Utils.DpiHelper.AdjustAllControls(this);
        }

        void cboOptions_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Takes the text from the last '-' and strips '$', '-' and spaces. Example: "Basic -
            // 4$" gives "- 4$", then "4"; with a balance of 10 the label shows "6$". Using the
            // last '-' keeps hyphens in an offer name out of the price.
            string s = ((ComboBox)sender).SelectedItem.ToString().Substring(((ComboBox)sender).SelectedItem.ToString().LastIndexOf("-"));
            s = s.Replace("$", "").Replace("-", "").Replace(" ", "");
            double price = double.Parse(s);
            this.lblRemainingBalance.Text = (currentBalance - price) + "$";
        }

        void radioBTN_CheckedChanged(object sender, EventArgs e)
        {
            // Same price extraction as the combo handler, applied to the radio button's text.
            string s = ((RadioButton)sender).Text.Substring(((RadioButton)sender).Text.LastIndexOf("-"));
            s = s.Replace("$", "").Replace("-", "").Replace(" ", "");
            double price = double.Parse(s);
            this.lblRemainingBalance.Text = (currentBalance - price) + "$";
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Buy));
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.label1 = new System.Windows.Forms.Label();
            this.lblCurrentBalance = new System.Windows.Forms.Label();
            this.lblChannelNames = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.lblRemainingBalance = new System.Windows.Forms.Label();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.menuItem1);
            this.mainMenu1.MenuItems.Add(this.menuItem2);
            // 
            // menuItem1
            // 
            this.menuItem1.Enabled = ((bool)(resources.GetObject("menuItem1.Enabled")));
            this.menuItem1.Text = resources.GetString("menuItem1.Text");
            this.menuItem1.Click += new System.EventHandler(this.menuItem1_Click);
            // 
            // menuItem2
            // 
            this.menuItem2.Enabled = ((bool)(resources.GetObject("menuItem2.Enabled")));
            this.menuItem2.Text = resources.GetString("menuItem2.Text");
            this.menuItem2.Click += new System.EventHandler(this.menuItem2_Click);
            // 
            // label1
            // 
            this.label1.Font = ((System.Drawing.Font)(resources.GetObject("label1.Font")));
            this.label1.ForeColor = System.Drawing.Color.Navy;
            this.label1.Location = ((System.Drawing.Point)(resources.GetObject("label1.Location")));
            this.label1.Size = ((System.Drawing.Size)(resources.GetObject("label1.Size")));
            this.label1.Text = resources.GetString("label1.Text");
            this.label1.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("label1.TextAlign")));
            this.label1.Visible = ((bool)(resources.GetObject("label1.Visible")));
            // 
            // lblCurrentBalance
            // 
            this.lblCurrentBalance.Font = ((System.Drawing.Font)(resources.GetObject("lblCurrentBalance.Font")));
            this.lblCurrentBalance.ForeColor = System.Drawing.Color.Navy;
            this.lblCurrentBalance.Location = ((System.Drawing.Point)(resources.GetObject("lblCurrentBalance.Location")));
            this.lblCurrentBalance.Size = ((System.Drawing.Size)(resources.GetObject("lblCurrentBalance.Size")));
            this.lblCurrentBalance.Text = resources.GetString("lblCurrentBalance.Text");
            this.lblCurrentBalance.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblCurrentBalance.TextAlign")));
            this.lblCurrentBalance.Visible = ((bool)(resources.GetObject("lblCurrentBalance.Visible")));
            // 
            // lblChannelNames
            // 
            this.lblChannelNames.Font = ((System.Drawing.Font)(resources.GetObject("lblChannelNames.Font")));
            this.lblChannelNames.ForeColor = System.Drawing.Color.Navy;
            this.lblChannelNames.Location = ((System.Drawing.Point)(resources.GetObject("lblChannelNames.Location")));
            this.lblChannelNames.Size = ((System.Drawing.Size)(resources.GetObject("lblChannelNames.Size")));
            this.lblChannelNames.Text = resources.GetString("lblChannelNames.Text");
            this.lblChannelNames.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblChannelNames.TextAlign")));
            this.lblChannelNames.Visible = ((bool)(resources.GetObject("lblChannelNames.Visible")));
            // 
            // label2
            // 
            this.label2.Font = ((System.Drawing.Font)(resources.GetObject("label2.Font")));
            this.label2.ForeColor = System.Drawing.Color.Navy;
            this.label2.Location = ((System.Drawing.Point)(resources.GetObject("label2.Location")));
            this.label2.Size = ((System.Drawing.Size)(resources.GetObject("label2.Size")));
            this.label2.Text = resources.GetString("label2.Text");
            this.label2.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("label2.TextAlign")));
            this.label2.Visible = ((bool)(resources.GetObject("label2.Visible")));
            // 
            // lblRemainingBalance
            // 
            this.lblRemainingBalance.Font = ((System.Drawing.Font)(resources.GetObject("lblRemainingBalance.Font")));
            this.lblRemainingBalance.ForeColor = System.Drawing.Color.Navy;
            this.lblRemainingBalance.Location = ((System.Drawing.Point)(resources.GetObject("lblRemainingBalance.Location")));
            this.lblRemainingBalance.Size = ((System.Drawing.Size)(resources.GetObject("lblRemainingBalance.Size")));
            this.lblRemainingBalance.Text = resources.GetString("lblRemainingBalance.Text");
            this.lblRemainingBalance.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblRemainingBalance.TextAlign")));
            this.lblRemainingBalance.Visible = ((bool)(resources.GetObject("lblRemainingBalance.Visible")));
            // 
            // Buy
            // 
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
            this.Controls.Add(this.lblRemainingBalance);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.lblChannelNames);
            this.Controls.Add(this.lblCurrentBalance);
            this.Controls.Add(this.label1);
            this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
            this.ForeColor = System.Drawing.Color.Navy;
            this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
            this.Menu = this.mainMenu1;
            this.Text = resources.GetString("$this.Text");

        }
        #endregion

        /// <summary>
        /// Closes without setting DialogResult; the constructor's failure path also attaches this
        /// to Load.
        /// </summary>
        private void menuItem2_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Collects the selected text, classifies it as trial or offer, rechecks the balance, then
        /// calls the web service; any validation failure shows a message and keeps the form open.
        /// </summary>
        private void menuItem1_Click(object sender, EventArgs e)
        {
            // Offers are fetched again so the selected text can be matched back to an offer id.
            ChannelOffer[] offers = ChannelManager.getInstance().getChannel(ChannelID).getOffers();

            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Buy));
            int offerID = -1;
            bool isTrialSelected = false;
            string selectedOption = "";

            if (EnvironmentEx.PlatformName.ToLower() != "smartphone")
            {
                // Takes the first checked RadioButton among the form's controls; buttons sharing
                // one container check exclusively, so there is at most one.
                for (int i = 0; i < this.Controls.Count; i++)
                {
                    if (this.Controls[i].GetType() == typeof(RadioButton))
                    {
                        if (((RadioButton)this.Controls[i]).Checked)
                        {
                            selectedOption = this.Controls[i].Text;
                            break;
                        }
                    }
                }
            }
            else
            {
                if (this.cboOptions.SelectedItem != null)
                    selectedOption = this.cboOptions.SelectedItem.ToString();
            }

            // An empty string means nothing was selected on either platform.
            if (selectedOption.Length == 0)
                MessageBox.Show(resources.GetString("MustSelect", LanguageManager.getInstance().GetLanguageMui()));
            else
            {
                // The trial is recognised by its localized DaysTrial text before any offer
                // matching.
                if (selectedOption.IndexOf(resources.GetString("DaysTrial", LanguageManager.getInstance().GetLanguageMui())) != -1)
                    isTrialSelected = true;
                else
                {
                    for (int i = 0; i < offers.Length; i++)
                    {
                        // Exact match against the text built the same way as in the constructor,
                        // e.g. "Basic - 5$".
                        if (selectedOption == (offers[i].name + " - " + offers[i].price + "$"))
                        {
                            offerID = offers[i].offerID;
                            // Rechecked here because on smartphones unaffordable offers were not
                            // disabled.
                            if (offers[i].price > currentBalance)
                            {
                                MessageBox.Show(resources.GetString("NoMoney", LanguageManager.getInstance().GetLanguageMui()));
                                return;
                            }

                            break;
                        }
                    }
                }
                // Neither a matching offer nor the trial: the text matched nothing known.
                if (offerID == -1 && !isTrialSelected)
                    MessageBox.Show(resources.GetString("NotValid", LanguageManager.getInstance().GetLanguageMui()));
                else
                {
                    if (isTrialSelected)
                    {
                        try
                        {
                            try
                            {
                                Cursor.Current = Cursors.WaitCursor;
                                // On success the form closes with Yes; on an error the message is
                                // shown and the form stays open so the user can retry.
                                WebServiceManager.getInstance().beginChannelTrial(ChannelID, UserManager.getInstance().UserID);
                                this.DialogResult = System.Windows.Forms.DialogResult.Yes;
                                this.Close();
                                Cursor.Current = Cursors.Default;
                            }
                            catch (Exception ex)
                            {
                                Cursor.Current = Cursors.Default;
                                MessageBox.Show("Error :\r\n" + ex.Message);
                            }
                        }
                        catch (System.Exception)
                        {
                            MessageBox.Show(resources.GetString("NeedInternet", LanguageManager.getInstance().GetLanguageMui()));
                        }
                    }
                    else
                    {

                        try
                        {
                            try
                            {
                                Cursor.Current = Cursors.WaitCursor;
                                // Note the argument order: user id first, unlike
                                // beginChannelTrial.
                                WebServiceManager.getInstance().subscribeToOffer(UserManager.getInstance().UserID, offerID, ChannelID);
                                this.DialogResult = System.Windows.Forms.DialogResult.Yes;
                                this.Close();
                                Cursor.Current = Cursors.Default;
                            }
                            catch (Exception ex)
                            {
                                Cursor.Current = Cursors.Default;
                                MessageBox.Show("Error :\r\n" + ex.Message);
                            }
                        }
                        catch (System.Exception)
                        {
                            MessageBox.Show(resources.GetString("NeedInternet", LanguageManager.getInstance().GetLanguageMui()));
                        }
                    }
                }
            }
        }
    }
}
