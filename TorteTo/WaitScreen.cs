/*
 * Shows a fixed-size form with a single message while the update runs.
 */
using System.Drawing;
using System.Windows.Forms;

namespace TorteTo {
    public class WaitScreen : Form {
        private Label label1;

        public WaitScreen()  {
            InitializeComponent();
        }

        private void InitializeComponent() {
            label1 = new Label();
            label1.Font = new System.Drawing.Font("Segoe Condensed", 9F, System.Drawing.FontStyle.Bold);
            label1.ForeColor = System.Drawing.Color.Black;
            label1.Location = new System.Drawing.Point(3, 99);
            label1.Size = new System.Drawing.Size(234, 74);
            label1.Text = "Please wait while Evvaro is being updated...";
            this.ClientSize = new System.Drawing.Size(240, 293);
            this.Controls.Add(this.label1);            
            this.Text = "Updating...";
        }
    }
}
