namespace Pickle {
	/// <summary>
	/// An interface that types can support to be given the opportunity to 
	/// provide their own serialization of data to/from Pickle. Types which fully
	/// support this interface will have Pickle delegate serialization logic back to
	/// their object's respective method based on this interface 
	/// </summary>
	public interface IPickleable {
		/// <summary>
		/// Provide the given Pickle with the current object's serialized form. Types
		/// which properly provide an object's state should do so such that their being
		/// deserialized does not cause corruption by leaving left over data in the output
		/// buffer 
		/// </summary>
		void GetObjectData(PickleWriter p);
		/// <summary>
		/// Setup the baseline state of the current instance to match the given 
		/// Pickle input state. Types that follow this protocol should properly 
		/// consume the expected data out of the buffer, and set this instance
		/// to match the described state */
		/// </summary>
		void SetObjectData(PickleReader p);
	}	
}
