using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using Evvaro;

namespace GUILibrary
{
	/// <summary>
	/// The view of one folder, between MainView and ChannelView. Its title is the folder's name,
	/// its TOC lists the folder's channels and its inner control is the ChannelView of the chosen
	/// channel. Left and Right on the title raise getPrevious and getNext, which the owner uses
	/// to step folders.
	/// </summary>
	public class FolderView : NavigationControl
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		private Evvaro.FolderController fController;
		private Evvaro.ChannelController channCtrl;
		private ChannelView channelView;

		private int m_FolderID = -1;
		private int m_ChannelID = -1;

		public FolderView(FolderController folderCtrl,ChannelController channelController):
			base(folderCtrl)
		{
			InitializeComponent();
			this.Text = "FolderView";
			fController = folderCtrl;
			channCtrl = channelController;

			channelView = new ChannelView(folderCtrl);
			channelView.getNext += new EventHandler(channelView_getNext);
			channelView.getPrevious += new EventHandler(channelView_getPrevious);
			channelView.getPreviousChannelLastItem += new EventHandler(channelView_getPreviousChannelLastItem);
			channelView.setPreviousControl(this);
			setNextControl(channelView);
		}

		/// <summary>
		/// Shows a folder. A channelID of -1 opens the folder's current channel, or else its first
		/// one; an empty folder shows its TOC instead.
		/// </summary>
		public void setFolder(int folderID,int channelID)
		{
			setFolderTitle(folderID);
			// Asking a real folder for its current channel also makes it the current folder; the
			// temporary folder is left out of that.
			if(channelID == -1 && !fController.isFolderTemporary(folderID))
				channelID = fController.getCurrentChannel(folderID);
			if(channelID == -1)
				channelID = getFirstChannel();

			if(channelID == -1)
			{
				// Hiding first makes switchTOC refill the TOC for this folder.
				m_ChannelID = -1;
				EnsureTocIsNotVisible();
				EnsureTocIsVisible();
			}
			else
			{
				EnsureTocIsNotVisible();
				m_ChannelID = channelID;
				channelView.setChannel(channelID);
			}
		}

		/// <summary>
		/// Opens one item of a channel in a folder; an itemID of -1 opens the channel's first item.
		/// </summary>
		public void setFolderChannelItem(int folderID,int channelID,int itemID)
		{
			setFolderTitle(folderID);
			EnsureTocIsNotVisible();
			m_ChannelID = channelID;
			channelView.setChannel(channelID, itemID);
		}

		private void setFolderTitle(int folderID)
		{
			m_FolderID = folderID;
			// The temporary folder (a Discover listing) is not in the folder tree, so its name
			// comes from the temporary folder itself.
			if(fController.isFolderTemporary(m_FolderID))
				setTitle(fController.getTemporaryFolderName(), Color.FromArgb(49,101,182), Color.White);
			else
				setTitle(fController.getFolderTitle(m_FolderID), Color.FromArgb(49,101,182), Color.White);
		}

		#region Channel stepping
		private int getFirstChannel()
		{
			if(fController.isFolderTemporary(m_FolderID))
			{
				int[] channels = fController.getFolderChannels(m_FolderID);
				if(channels.Length == 0)
					return -1;
				return channels[0];
			}
			else
				return fController.getFirstChannel(m_FolderID);
		}

		private int getLastChannel()
		{
			if(fController.isFolderTemporary(m_FolderID))
			{
				int[] channels = fController.getFolderChannels(m_FolderID);
				if(channels.Length == 0)
					return -1;
				return channels[channels.Length - 1];
			}
			else
				return fController.getLastChannel(m_FolderID);
		}

		/// <summary>
		/// The channel after channelID; past the last one it starts again at the first.
		/// </summary>
		private int getNextChannel(int channelID)
		{
			int next;
			if(fController.isFolderTemporary(m_FolderID))
			{
				next = fController.getTemporaryFolderNextChannel(channelID);
				// The temporary folder answers the same channel at its end.
				if(next == channelID)
					next = -1;
			}
			else
				next = fController.getNextChannel(m_FolderID, channelID);
			if(next == -1)
				next = getFirstChannel();
			return next;
		}

		/// <summary>
		/// The channel before channelID; before the first one it goes on at the last.
		/// </summary>
		private int getPreviousChannel(int channelID)
		{
			int previous;
			if(fController.isFolderTemporary(m_FolderID))
			{
				previous = fController.getTemporaryFolderPreviousChannel(channelID);
				if(previous == channelID)
					previous = -1;
			}
			else
				previous = fController.getPreviousChannel(m_FolderID, channelID);
			if(previous == -1)
				previous = getLastChannel();
			return previous;
		}
		#endregion

		#region EventHandlers
		/// <summary>
		/// Raised past the channel's last item (or on Right on its title): the next channel opens
		/// at its start.
		/// </summary>
		private void channelView_getNext(object sender, EventArgs e)
		{
			int next = getNextChannel(m_ChannelID);
			if(next != -1)
			{
				m_ChannelID = next;
				channelView.setChannel(next);
			}
		}

		private void channelView_getPrevious(object sender, EventArgs e)
		{
			int previous = getPreviousChannel(m_ChannelID);
			if(previous != -1)
			{
				m_ChannelID = previous;
				channelView.setChannel(previous);
			}
		}

		/// <summary>
		/// Raised before the channel's first item: the previous channel opens at its last item.
		/// </summary>
		private void channelView_getPreviousChannelLastItem(object sender, EventArgs e)
		{
			int previous = getPreviousChannel(m_ChannelID);
			if(previous != -1)
			{
				m_ChannelID = previous;
				channelView.setChannel(previous, true);
			}
		}
		#endregion

		/// <summary>
		/// ImageIndex 0 marks the folder node and 1 the channel nodes, as in MainView, so the TOC
		/// commands tell them apart. Tag holds the id as a boxed int.
		/// </summary>
		public override void fillTOC()
		{
			bool isTemporary = fController.isFolderTemporary(m_FolderID);
			TreeNode root;
			if(isTemporary)
				root = new TreeNode(fController.getTemporaryFolderName());
			else
				root = new TreeNode(fController.getFolderTitle(m_FolderID));
			root.Tag = m_FolderID;
			root.SelectedImageIndex = 0;
			root.ImageIndex = 0;

			foreach(int i in fController.getFolderChannels(m_FolderID))
			{
				TreeNode item;
				if(isTemporary)
					item = new TreeNode(fController.getTemporaryFolderChannelName(i));
				else
					item = new TreeNode(channCtrl.getChannelName(i));
				item.Tag = i;
				item.SelectedImageIndex = 1;
				item.ImageIndex = 1;
				root.Nodes.Add(item);
			}
			toc.addItem(root);
		}

		protected override void toc_TocNodeClicked(TreeNode clickedNode)
		{
			base.toc_TocNodeClicked(clickedNode);
			if(clickedNode.ImageIndex == 0) //Folder
				setFolder((int)clickedNode.Tag, -1);
			else //Channel
			{
				m_ChannelID = (int)clickedNode.Tag;
				channelView.setChannel(m_ChannelID);
			}
		}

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
	}
}
