using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Pickle;

namespace Evvaro  
{
	/// <summary>
	/// Declares no settings; the token constructor ignores its argument and calls the parameterless
	/// base constructor.
	/// </summary>
	public class UpdaterManagerConfig : ConfigItem
	{
        #region constructors
        /// <summary>
        /// Construct the configuration item; the pickle token is not used.
        /// </summary>
        /// <param name="uselessToken"></param>
		public UpdaterManagerConfig(PickleToken uselessToken) : base()
        { }
        #endregion constructors
	}
}
