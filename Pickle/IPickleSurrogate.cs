/*
 * Lets a type be pickled by another object: match, write, create, then fill.
 */
using System;

namespace Pickle
{
	public interface IPickleSurrogate
	{
		bool Supports(Type type);
		void GetObjectData(PickleWriter p, object o);
		object CreateObject(PickleReader p, Type t);
		void SetObjectData(PickleReader p, object o);
	}
}
