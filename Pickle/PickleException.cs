using System;

namespace Pickle {
	/// <summary>
	/// Raised when an object can not be pickled or unpickled.
	/// </summary> 
	public class PickleException : Exception {
		/// <summary>
		/// Constructs a pickle exception without an specific data
		/// </summary>
		public PickleException() {}
		/// <summary>
		/// Constructs a pickle exception with a message
		/// </summary>
		public PickleException(string message) : base(message) {}
		/// <summary>
		/// Constructs a pickle exception with a message and the inner exception trapped.
		/// </summary>
		public PickleException(string message, Exception innerException) : base(message, innerException) {}
	}
}
