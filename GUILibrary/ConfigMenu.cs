/*
 * Shows a vertical list of coloured text rows and moves a highlighted selection through them with
 * direction keys or taps. addItem wraps each ItemEntry in a ConfigMenuEntry child stacked at a
 * fixed row height, so the selected index doubles as both the child index and the row number. Up
 * and Down move the selection and repaint the yellow frame drawn by OnPaint. Center or a tap
 * raises ShowPanel with the chosen ItemEntry as sender. Left and Right only raise getPrevious and
 * getNext, and any key the menu does not handle falls through to the base control.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;


namespace GUILibrary
{
	/// <summary>
	/// Summary description for ConfigMenu.
	/// </summary>
	public class ConfigMenu : IEvvaroSmartControl
	{
		/// <summary>
		/// Raised with the chosen ItemEntry as the sender and null event arguments, from Center in
		/// SendKey or a hit in SendMouseDown.
		/// </summary>
		private System.EventHandler ShowPanelEvent;
		private MoveHandler MoveRequestEvent;
		private System.EventHandler getNextEvent;
		private System.EventHandler getPreviousEvent;
		private System.ComponentModel.IContainer components;
		public System.Drawing.Color SelectedItemColor = System.Drawing.Color.FromArgb(245,197,1);
		/// <summary>
		/// Index of the selected child in Controls; it equals the row number because addItem
		/// appends one entry per row in order.
		/// </summary>
		private int m_selectedIndex=0;
		/// <summary>
		/// Row pitch scaled by the DPI ratio, e.g. a ratio of 1.5 gives 30 pixels per row.
		/// </summary>
		private int itemHeight = (int)(20*Utils.DpiHelper.getRatio());
		/// <summary>
		/// Keeps every ItemEntry instance already added so addItem can refuse the same instance
		/// twice.
		/// </summary>
		private ArrayList itemArray = new ArrayList();

        public event EventHandler ShowPanel
        {
            add { ShowPanelEvent += value; }
            remove { ShowPanelEvent -= value; }
        }

		#region Constructor
		public ConfigMenu()
		{
			InitializeComponent();
		}
		#endregion
		#region Miscellaneous overrides
		public override bool SendKey(MoveDirection direction) 
		{
			bool done = false;

			if(direction == MoveDirection.Center)
			{
				done = true;
				
				if(ShowPanelEvent != null)
					ShowPanelEvent(((ConfigMenuEntry)this.Controls[m_selectedIndex]).getItem(), null);
			}


			if(direction == MoveDirection.Left)
			{
				done = true;
				
				if(getPreviousEvent != null)
					getPreviousEvent(null, null);
			}


			if(direction == MoveDirection.Right)
			{
				done = true;
				
				if(getNextEvent != null)
					getNextEvent(null, null);
			}

			if(direction == MoveDirection.Up)
			{
				m_selectedIndex--;
				// Moving above the first row keeps index 0, drops smart focus and raises
				// MoveRequest with Up; done stays false, so the key also reaches the base control.
				if(m_selectedIndex<0)
				{
					m_selectedIndex = 0;
					done = false;
					removeSmartFocus();
					if(MoveRequestEvent != null)
						MoveRequestEvent(direction);
					this.Invalidate();
				}
				else
				{
					done = true;
					this.Invalidate();
				}
			}

			if(direction == MoveDirection.Down)
			{
				m_selectedIndex++;
				// With three rows and index 2, Down gives 3, which is greater than 2, so the index
				// returns to 2 and the key is passed on as unhandled.
				if(m_selectedIndex >Controls.Count -1) 
				{
					m_selectedIndex = Controls.Count - 1;
					done = false;
				}
				else
				{
					done = true;
                    this.Invalidate();
				}
			}

			if(done == false) 
				done = base.SendKey(direction);

			return done;
		}

		public void SendMouseDown(Point point) 
		{
			for(int i=0;i<Controls.Count;i++)
			{
				if(Controls[i].GetType() == typeof(ConfigMenuEntry))
				{
					ConfigMenuEntry cme = (ConfigMenuEntry)Controls[i];
					// Strict comparisons, so a point exactly on an entry's edge, including the
					// one-pixel gaps between rows, matches no entry.
					if(cme.Left < point.X && cme.Right > point.X && cme.Top < point.Y&&cme.Bottom > point.Y)
					{
						// giveSmartFocus resets the index to 0, so the hit index has to be
						// assigned after it.
						giveSmartFocus();
						m_selectedIndex = i;
						if(ShowPanelEvent != null)
							ShowPanelEvent(cme.getItem(), null);
						break;
					}
				}
			}
		}

        public override event MoveHandler MoveRequest
        {
            add { MoveRequestEvent += value; }
            remove { MoveRequestEvent -= value; }
        }

        public override event EventHandler getNext
        {
            add { getNextEvent += value; }
            remove { getNextEvent -= value; }
        }

        public override event EventHandler getPrevious
        {
            add { getPreviousEvent += value; }
            remove { getPreviousEvent -= value; }
        }
		#endregion
	
		#region Public functions
		public void addItem(string name)
		{
			addItem(name, System.Drawing.Color.White, System.Drawing.Color.Black);
		}

		public void addItem(string name, Color backColor, Color foreColor)
		{
			ItemEntry item = new ItemEntry();
			item.Name = name;
			item.backColor = backColor;
			item.foreColor = foreColor;

			addItem(item);
		}

		public void addItem(ItemEntry item) 
		{
			// ItemEntry does not override Equals, so Contains compares references: two different
			// entries with the same Name are both accepted.
			if(!itemArray.Contains(item)) 
			{
				itemArray.Add(item);
				ConfigMenuEntry newItem = new ConfigMenuEntry();
				newItem.setItem(item);
				// Rows start one pixel down and are one pixel shorter than itemHeight, leaving
				// gaps for the frame; with itemHeight 20 the third row sits at y=41 with height
				// 19.
				newItem.Location = new Point(1, Controls.Count * itemHeight + 1);
				newItem.setSize(this.Width-2, itemHeight - 1);
				this.Controls.Add(newItem);
			}
			else
				throw new Exception("This item is already in the item collection");
		}

		public override void setSize(int width, int height) 
		{
			base.setSize(width,height);

			// Entries keep their current height and only take the new width minus the two-pixel
			// border.
			for(int i=0;i<Controls.Count;i++) 
				if(Controls[i].GetType() == typeof(ConfigMenuEntry)) 
					((ConfigMenuEntry)Controls[i]).setSize(width - 2, Controls[i].Height);
				else
					Controls[i].Width = width - 2;
		}
		#endregion

		#region Dispose
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion

		public override void giveSmartFocus() 
		{
			m_selectedIndex = 0;
			base.giveSmartFocus();
			this.Invalidate();
		}

		protected override void OnPaint(PaintEventArgs pe)
		{
			// The frame spans the full row pitch, e.g. index 2 with itemHeight 20 draws the top at
			// y=40 and the bottom at y=60, around the entry at y=41.
			if(gotSmartFocus())
			{
				System.Drawing.Pen Pen = new Pen(this.SelectedItemColor);
				pe.Graphics.DrawLine(Pen, 0, m_selectedIndex * itemHeight, this.Width, m_selectedIndex * itemHeight);
				pe.Graphics.DrawLine(Pen, 0, (m_selectedIndex)*itemHeight + itemHeight, this.Width, (m_selectedIndex) * itemHeight + itemHeight);

				pe.Graphics.DrawLine(Pen, 0, m_selectedIndex * itemHeight, 0, (m_selectedIndex) * itemHeight + itemHeight);
				pe.Graphics.DrawLine(Pen, this.Width-1, m_selectedIndex * itemHeight, this.Width -1, (m_selectedIndex) * itemHeight + itemHeight);
			}
			base.OnPaint (pe);
		}
    }

	
	#region ItemEntry
	/// <summary>
	/// Data for one menu row; the MainView menu handlers switch on Name, so it acts as the row's
	/// key.
	/// </summary>
	public class ItemEntry 
	{
		public string Name = "";
		public System.Drawing.Color backColor = System.Drawing.Color.White;
		public System.Drawing.Color foreColor = System.Drawing.Color.Black;

		public ItemEntry() {}
	}
	#endregion

	public class ConfigMenuEntry : System.Windows.Forms.Control
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private ItemEntry item;
		private System.Windows.Forms.Label textLabel;
		/// <summary>
		/// One font shared by every entry's label.
		/// </summary>
		private static System.Drawing.Font textFont = new Font(FontFamily.GenericSansSerif,8);

		public ConfigMenuEntry()
		{
			InitializeComponent();
			// Default height before addItem calls setSize with the DPI-scaled row height.
			this.Height = 20;

			textLabel = new Label();
			textLabel.Font = ConfigMenuEntry.textFont;
			this.Controls.Add(textLabel);
		}

		#region Public functions
		public void setSize(int width, int height) 
		{
			// The label is sized to cover the whole entry, so its background colour fills the row.
			this.Width = textLabel.Width = width;
			this.Height = textLabel.Height = height;
		}

		public void setItem(ItemEntry itemEntry) 
		{
			// Stores the reference that getItem later hands to ShowPanel handlers.
			item = itemEntry;
			textLabel.Text = item.Name;
			textLabel.BackColor = item.backColor;
			this.BackColor = item.backColor;
			textLabel.ForeColor = item.foreColor;
		}

		public ItemEntry getItem()
		{
			return item;
		}
		#endregion

		#region Dispose
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion

		#region OnPaint
		protected override void OnPaint(PaintEventArgs pe)
		{
			base.OnPaint(pe);
		}
		#endregion

	}
}
