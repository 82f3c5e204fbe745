/*
 * Provides one shared, lazily created ConfigManager that loads the Config from
 * DataFiles/EvvaroConfig.bin under the application path and hands out its typed sections. Loading
 * falls back to an empty Config whenever the file is absent, unreadable or deserializes to null,
 * and saveConfig writes the whole Config back in one call.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Threading;
using Utils;

namespace Evvaro
{
	/// <summary>
	/// Summary description for ConfigManager.
	/// </summary>
	public class ConfigManager
	{
		private string configName;
		private string configPath;

		private static ConfigManager instance;

		private Config c;
		
		private ConfigManager()
		{
			configName = "DataFiles/EvvaroConfig.bin";
			
			configPath = SoftwareInfos.getApplicationRunningPath();
			
		}

		/// <summary>
		/// Gets the instance.
		/// </summary>
		/// <returns></returns>
		public static ConfigManager getInstance()
		{
			// The first call creates the manager and loads from disk; every call also reloads when
			// c is null.
			if(instance == null)
			{
				instance = new ConfigManager();
				instance.loadConfig();
			}
			instance.checkIfConfigIsNull();
			return instance;
		}

		/// <summary>
		/// Checks if config is null.
		/// </summary>
		public void checkIfConfigIsNull()
		{
			if ( c == null )
				loadConfig();

		}
		/// <summary>
		/// Reloads Config.
		/// </summary>
		public void Reload()
		{
			// Rereads the file, dropping in-memory changes that were not yet saved.
			loadConfig();
			if ( c == null )
				c = new Config();
		}

		#region Getter & Setters

		/// <summary>
		/// Gets the application config.
		/// </summary>
		/// <returns></returns>
		public ApplicationConfig getApplicationConfig()
		{
			// Config.getConfig creates a missing section by reflection, so a first request yields
			// a fresh ApplicationConfig with its defaults.
			object o = c.getConfig("ApplicationConfig",typeof(ApplicationConfig));
			return (ApplicationConfig)o;
		}

		/// <summary>
		/// Gets the download config.
		/// </summary>
		/// <returns></returns>
		public DownloadManagerConfig getDownloadConfig()
		{
			object o = c.getConfig("DownloadManagerConfig",typeof(DownloadManagerConfig));
			return (DownloadManagerConfig)o;

		}

		/// <summary>
		/// Gets the channels config.
		/// </summary>
		/// <returns></returns>
		public ChannelsConfig getChannelsConfig()
		{
			return (ChannelsConfig)c.getConfig("ChannelsConfig",typeof(ChannelsConfig));			
		}

		public SendEmailConfig getSendEmailConfig()
		{
			return (SendEmailConfig)c.getConfig("SendEmailConfig",typeof(SendEmailConfig));			
		}

		#endregion

		#region IO Functions
		/// <summary>
		/// Loads config.
		/// </summary>
		protected void loadConfig()
		{
			// Any exception while reading replaces the settings in memory with an empty Config;
			// the file stays as it was until the next save overwrites it.
			try
			{
				if ( File.Exists(Path.Combine(configPath , configName)))
					c = (Config)Serializer.deserializeObject ( Path.Combine(configPath , configName ) );
				else
					c = new Config();
					
				
			}
			catch ( Exception )
			{
				c = new Config();
			}
			if ( c == null ) 
				c= new Config();
		}
		/// <summary>
		/// Saves config.
		/// </summary>
		public void saveConfig()
		{
			if(!Directory.Exists(configPath))
			{
			
				// Waits for the folder holding the working folder, found by removing /evvaro data
				// from its path, so \Storage Card/evvaro data gives \Storage Card; each pass
				// sleeps one second and asks for the card again while it is still missing.
				while(!Directory.Exists(getDownloadConfig().workingFolder.Replace("/evvaro data","")))
				{
					Thread.Sleep(1000);
					if(!Directory.Exists(getInstance().getDownloadConfig().workingFolder.Replace("/evvaro data","")))
						MessageBox.Show("Your memory card was removed, please reinsert it and hit ok","Error",MessageBoxButtons.OK,MessageBoxIcon.Information,MessageBoxDefaultButton.Button1);
				}
				Directory.CreateDirectory(configPath);
			}
			Serializer.serialize(Path.Combine(configPath , configName), c);
		}
		
		#endregion

		
	}
}
