// Stand-in for the Evvaro web services: the folder service (/folderservice/service.asmx,
// namespace http://tempuri.org/). Each user has a tree of folders holding channel ids; folder
// ids are unique over all users, -1 names the top of a user's tree.
using System;
using System.Collections;

namespace EvvaroServer
{
	public class FolderService : SoapService
	{
		public FolderService() : base("http://tempuri.org/")
		{
		}

		public override void call(string operation, SoapRequest request, SoapReply reply)
		{
			switch (operation)
			{
				case "RemoveChannelFromFolder": removeChannelFromFolder(request); break;
				case "AddFolderToUser": addFolderToUser(request); break;
				case "DeleteFolder": deleteFolder(request); break;
				case "getUserFolders": getUserFolders(request, reply); break;
				case "renameFolder": renameFolder(request); break;
				default: throw unknownOperation(operation);
			}
		}

		private void addFolderToUser(SoapRequest request)
		{
			int userID = request.getInt("userID");
			int parentFolderID = request.getInt("parentFolderID");
			ServerState state = ServerState.getInstance();
			lock (state)
			{
				if (state.getUser(userID) == null)
					throw new ServiceException("The user " + userID + " does not exist.");
				if (parentFolderID != -1)
				{
					ServerFolder parent = state.getFolder(parentFolderID);
					if (parent == null || parent.userID != userID)
						throw new ServiceException("The user " + userID + " has no folder " + parentFolderID + ".");
				}
				ServerFolder folder = new ServerFolder();
				folder.userID = userID;
				folder.parentID = parentFolderID;
				folder.name = request.getString("name");
				state.addFolder(folder);
				state.save();
			}
		}

		/// <summary>
		/// Deletes the folder with the folders below it; their channels stay subscribed.
		/// </summary>
		private void deleteFolder(SoapRequest request)
		{
			ServerState state = ServerState.getInstance();
			lock (state)
			{
				state.removeFolder(getExistingFolder(state, request.getInt("folderID")));
				state.save();
			}
		}

		private void renameFolder(SoapRequest request)
		{
			ServerState state = ServerState.getInstance();
			lock (state)
			{
				getExistingFolder(state, request.getInt("folderID")).name = request.getString("newName");
				state.save();
			}
		}

		private void removeChannelFromFolder(SoapRequest request)
		{
			ServerState state = ServerState.getInstance();
			lock (state)
			{
				getExistingFolder(state, request.getInt("folderID")).channels.Remove(request.getInt("channelID"));
				state.save();
			}
		}

		/// <summary>
		/// A root (ID -1) whose subfolders are the user's top folders and whose channels are the
		/// subscribed channels that no folder holds.
		/// </summary>
		private void getUserFolders(SoapRequest request, SoapReply reply)
		{
			int userID = request.getInt("userID");
			ServerState state = ServerState.getInstance();
			lock (state)
			{
				ArrayList loose = new ArrayList();
				foreach (ServerSubscription subscription in state.getSubscriptions(userID))
					if (!state.isChannelInAFolder(userID, subscription.channelID))
						loose.Add(subscription.channelID);

				reply.startElement("getUserFoldersResult");
				writeFolderContent(reply, state, userID, "My Channels", -1, loose);
				reply.endElement();
			}
		}

		/// <summary>
		/// The members of EvvaroFolder; both lists are always written.
		/// </summary>
		private static void writeFolderContent(SoapReply reply, ServerState state, int userID, string name, int folderID, ArrayList channels)
		{
			reply.writeString("Name", name);
			reply.writeInt("ID", folderID);
			reply.startElement("subFoldersList");
			foreach (ServerFolder sub in state.getFolders(userID, folderID))
			{
				reply.startElement("EvvaroFolder");
				writeFolderContent(reply, state, userID, sub.name, sub.id, sub.channels);
				reply.endElement();
			}
			reply.endElement();
			reply.startElement("subChannelList");
			foreach (int channelID in channels)
				reply.writeInt("int", channelID);
			reply.endElement();
		}

		private static ServerFolder getExistingFolder(ServerState state, int folderID)
		{
			ServerFolder folder = state.getFolder(folderID);
			if (folder == null)
				throw new ServiceException("The folder " + folderID + " does not exist.");
			return folder;
		}
	}
}
