// Stand-in for OpenNETCF.Win32.RegistryKey (OpenNETCF Smart Device Framework), an open key of the
// in-memory registry of Registry. Key and value names are case-insensitive, and a path may use
// leading or doubled backslashes. A key opened without write access refuses SetValue, as on the
// device.
using System;
using System.Collections;

namespace OpenNETCF.Win32
{
	public class RegistryKey : IDisposable
	{
		/// <summary>
		/// Guards every key of the registry: the registry is written from timer threads too.
		/// </summary>
		private static object registryLock = new object();

		private string name;
		private Node node;
		private bool writable;

		/// <summary>
		/// One key of the registry: its values and its subkeys, by name.
		/// </summary>
		private class Node
		{
			public Hashtable values = new Hashtable(StringComparer.OrdinalIgnoreCase);
			public Hashtable subKeys = new Hashtable(StringComparer.OrdinalIgnoreCase);
		}

		/// <summary>
		/// A root key.
		/// </summary>
		internal RegistryKey(string name)
		{
			this.name = name;
			this.node = new Node();
			this.writable = true;
		}

		private RegistryKey(string name, Node node, bool writable)
		{
			this.name = name;
			this.node = node;
			this.writable = writable;
		}

		/// <summary>
		/// Opens the subkey at path for reading; null when it does not exist.
		/// </summary>
		public RegistryKey OpenSubKey(string path)
		{
			return OpenSubKey(path, false);
		}

		/// <summary>
		/// Opens the subkey at path, for writing when writable is set; null when it does not
		/// exist.
		/// </summary>
		public RegistryKey OpenSubKey(string path, bool writable)
		{
			lock (registryLock)
			{
				Node current = getNode();
				string[] parts = split(path);
				for (int i = 0; i < parts.Length; i++)
				{
					current = (Node)current.subKeys[parts[i]];
					if (current == null)
						return null;
				}
				return new RegistryKey(name + "\\" + String.Join("\\", parts), current, writable);
			}
		}

		/// <summary>
		/// Opens the subkey at path for writing, creating it and the keys above it where missing.
		/// </summary>
		public RegistryKey CreateSubKey(string path)
		{
			lock (registryLock)
			{
				Node current = getNode();
				string[] parts = split(path);
				for (int i = 0; i < parts.Length; i++)
				{
					Node next = (Node)current.subKeys[parts[i]];
					if (next == null)
					{
						next = new Node();
						current.subKeys[parts[i]] = next;
					}
					current = next;
				}
				return new RegistryKey(name + "\\" + String.Join("\\", parts), current, true);
			}
		}

		/// <summary>
		/// Stores value under valueName, as given.
		/// </summary>
		public void SetValue(string valueName, object value)
		{
			lock (registryLock)
			{
				Node current = getNode();
				if (!writable)
					throw new UnauthorizedAccessException("Cannot write to the registry key " + name + ".");
				if (valueName == null)
					valueName = "";
				current.values[valueName] = value;
			}
		}

		/// <summary>
		/// The value stored under valueName; null when there is none.
		/// </summary>
		public object GetValue(string valueName)
		{
			lock (registryLock)
			{
				if (valueName == null)
					valueName = "";
				return getNode().values[valueName];
			}
		}

		/// <summary>
		/// Closes the key; what was written stays in the registry.
		/// </summary>
		public void Close()
		{
			node = null;
		}

		public void Dispose()
		{
			Close();
		}

		private Node getNode()
		{
			if (node == null)
				throw new ObjectDisposedException(name, "The registry key is closed.");
			return node;
		}

		private static string[] split(string path)
		{
			ArrayList parts = new ArrayList();
			string[] pieces = path.Split('\\');
			for (int i = 0; i < pieces.Length; i++)
			{
				if (pieces[i].Length > 0)
					parts.Add(pieces[i]);
			}
			return (string[])parts.ToArray(typeof(string));
		}
	}
}
