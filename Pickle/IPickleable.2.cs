/*
 * Lets a type write and restore its own data in a pickle.
 */
namespace Pickle
{
	public interface IPickleable
	{
		void GetObjectData(PickleWriter p);
		void SetObjectData(PickleReader p);
	}
}
