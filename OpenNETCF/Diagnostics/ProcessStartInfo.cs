/*
 * Holds the settings for starting a process: target file, command-line arguments, whether to use
 * the shell, the verb and the window style. Instances are plain property bags with no validation,
 * read by whatever starts the process. Every constructor chains to the parameterless one, so the
 * shell and window defaults always apply before a file name or arguments are stored.
 */
namespace OpenNETCF.Diagnostics
{
    /// <summary>
    /// Specifies a set of values that are used when you start a process.
	/// <para><b>Supported on: Smartphone, Windows CE.NET, Windows Mobile</b></para>
    /// </summary>
    public sealed class ProcessStartInfo
    {
        /// <summary>
        /// Backing fields stay null until set through a constructor or property; only the shell
        /// flag and window style get non-default starting values.
        /// </summary>
        private string m_filename;
		private string m_arguments;
		private bool m_shellexecute; 
		private string m_verb; 
		private ProcessWindowStyle m_style;
        
		/// <summary>
		/// Initializes a new instance of the 
		/// <see cref="T:OpenNETCF.Diagnostics.ProcessStartInfo"/> class.
		/// </summary>
		public ProcessStartInfo()
		{
			// Shell execution defaults to on, so callers wanting a direct launch from the
			// executable must set UseShellExecute to false themselves.
			this.m_shellexecute = true;
			// Normal is explicitly chosen because the enum's zero value is Hidden, which a field
			// left at its default would otherwise hold.
			this.m_style = ProcessWindowStyle.Normal;
		}

		/// <summary>
		/// Initializes a new instance of the 
		/// <see cref="T:OpenNETCF.Diagnostics.ProcessStartInfo"/> class,
		/// specifying the application to start.
		/// </summary>
		/// <param name="fileName">The application with which to start the process.</param>
		public ProcessStartInfo(string fileName) : this()
		{
			// Runs after the parameterless constructor through the this() chain, so defaults are
			// already in place.
			this.m_filename = fileName;
		}

		/// <summary>
		/// Initializes a new instance of the 
		/// <see cref="T:OpenNETCF.Diagnostics.ProcessStartInfo"/> class,
		/// specifying the application to start and the set of command-line 
		/// arguments to pass to the application.
		/// </summary>
		/// <param name="fileName">The application with which to start the process.</param>
		/// <param name="arguments">Command-line arguments to pass to the application.</param>
		public ProcessStartInfo(string fileName, string arguments) : this(fileName)
		{
			// Chains through the single-argument constructor, so the file name and all defaults
			// are set before the arguments.
			this.m_arguments = arguments;
		}

		/// <summary>
		/// Gets or sets the set of command-line arguments to use when starting the
		/// application.
		/// </summary>
		/// <value>A string containing the command-line arguments to use when starting the
		/// application.</value>
		public string Arguments
		{
			get { return m_arguments; }
			set { m_arguments = value; }
		}


		/// <summary>
		/// Gets or sets the application or document to start.
		/// </summary>
		/// <value>
		/// A string that contains the name of the application to start.
		/// </value>
		public string FileName
		{
			get { return m_filename; }
			set { m_filename = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether to use the operating system shell 
		/// to start the process.
		/// </summary>
		/// <value><lang cref="true"/> if the shell should be used when starting the 
		/// process; <lang cref="false"/> if the process should be created directly 
		/// from the executable file. </value>
		public bool UseShellExecute
		{
			get {return m_shellexecute;}
			// Stored as given; nothing here acts on it, so its effect depends entirely on the code
			// that launches the process.
			set {m_shellexecute = value;}
		}

		/// <summary>
		/// Gets or sets the verb to use when opening the application or document specified by the
		/// <see cref="P:OpenNETCF.Diagnostics.ProcessStartInfo.FileName"/> property.
		/// </summary>
		/// <value>The action to take with file specified by the 
		/// <see cref="P:OpenNETCF.Diagnostics.ProcessStartInfo.FileName"/> property.</value>
		public string Verb
		{
			get {return m_verb;}
			set {m_verb = value;}
		}


		/// <summary>
		/// Gets or sets the window state to use when the process is started.
		/// </summary>
		/// <value>One of the <see cref="T:OpenNETCF.Diagnostics.ProcessWindowStyle"/> values;
		/// the default value is Normal.</value>
		public ProcessWindowStyle WindowStyle
		{
			get { return m_style; }
			set { m_style = value; }
		}
    }
}
