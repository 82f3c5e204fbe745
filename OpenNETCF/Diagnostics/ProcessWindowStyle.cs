namespace OpenNETCF.Diagnostics
{
    /// <summary>
    /// Specifies the window state to use when a process is started.
	/// <para><b>Supported on: Smartphone, Windows CE.NET, Windows Mobile</b></para>
    /// </summary>
	/// <seealso cref="T:OpenNETCF.Diagnostics.ProcessStartInfo"/>
    /// <seealso cref="P:OpenNETCF.Diagnostics.ProcessStartInfo.WindowStyle"/>
    public enum ProcessWindowStyle
    {
		/// <summary>
		/// The process is started in a hidden window.
		/// </summary>
		Hidden = 0,
		/// <summary>
		/// The process is started in a window that is maximized.
		/// </summary>
		Maximized = 3,
		/// <summary>
		/// The process is started in a window that is minimized.
		/// </summary>
		Minimized = 2,
		/// <summary>
		/// The process is started in a window that has a normal window size and 
		/// placement.
		/// </summary>
		Normal = 1
    }
}
