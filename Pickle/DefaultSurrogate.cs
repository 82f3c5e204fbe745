using System;
using System.Reflection;
using System.Text;

namespace Pickle 
{ 
	/// <summary>
	/// This is the default surrogate that Pickle defers to for 
	/// providing serialization support for its basic types. 
	/// Additionally, classes which implement IPickleable are handled
	/// specially by the default surrogate by allowing the object's 
	/// type provide its own serialization logic
	/// </summary>
	internal class DefaultSurrogate : IPickleSurrogate
  { 
		private static readonly Type[]    coreTypes = { 
			typeof(IPickleable), 
			typeof(Boolean), 
			typeof(Char), 
			typeof(Double), 
			typeof(Int16), 
			typeof(Int32), 
			typeof(Int64), 
			typeof(Single), 
			typeof(UInt16), 
			typeof(UInt32), 
			typeof(UInt64), 
			typeof(String), 
			typeof(DateTime)
		}; 
    
		private static readonly IPickleSurrogate 	_instance = new DefaultSurrogate();

		internal static IPickleSurrogate Instance { 
			get { return _instance; } 
		} 
		
		private DefaultSurrogate() { } 
		
		/// <summary>
		/// Return true iff the surrogate can provide serialization
		/// support for the given type 
		/// </summary>
    public bool Supports(Type type) 
		{ 
			// ARRAYS ARE PRIMITIVES IN PICKLE!
			if (type.IsArray) return true; 
			// IsAssignableFrom admits every type implementing IPickleable, not only the interface
			// itself.
			foreach (Type t in coreTypes) 
			{ 
				if (t.IsAssignableFrom(type)) 
					return true; 
			} 
			return false;
		} 
		
		/// <summary>
		/// Determine the serialized form for the given object. Pickle expects an object's
		/// data to be laid out in its data-stream in a manner such that the associated 
		/// <see cref="GetObjectData" /> can reconstruct, if given an instance of the same
		/// type constructed by the <see cref="CreateObject" /> method and the output of this
		/// method*/
		/// </summary>
		public void GetObjectData(PickleWriter p, object o) 
		{ 
      System.Threading.Thread.Sleep(0);

      // IPickleable is tested first, so an object that is both that and another listed type
      // serializes itself.
      if (typeof(IPickleable).IsAssignableFrom(o.GetType())) 
			{ 
				((IPickleable)o).GetObjectData(p); 
			} 
			else if (o.GetType().IsArray) 
			{ 
				Array a = (Array)o; 
				int ln = a.Length; 
				// The count goes through WriteBytes, giving the 8 byte frame (prefix 4, then
				// count) that CheckArrayLength peeks at.
				p.WriteBytes(BitConverter.GetBytes(ln)); 
				for (int i = 0; i < ln; i++) 
				{ 
					// Each element goes through Write, so shared or null elements keep their
					// references.
					p.Write(a.GetValue(i)); 
				} 
			} 
			else if (o.GetType() == typeof(string)) 
			{ 
	      	// UTF-16 bytes; "ab" is written as prefix 4 and then 4 bytes.
	      	p.WriteBytes(System.Text.Encoding.Unicode.GetBytes((string)o)); 
			} 
			else if (o.GetType() == typeof(DateTime)) 
			{ 
				// Stored as ToString text and read back with DateTime.Parse, both using the
				// current culture.
				p.WriteBytes(Encoding.Unicode.GetBytes(((DateTime)o).ToString())); 
			} 
			else if (o.GetType() == typeof(bool)) 
			{ 
				// Each primitive is framed by WriteBytes: an int becomes the prefix 4 plus its 4
				// bytes, in BitConverter's machine byte order.
				p.WriteBytes(BitConverter.GetBytes((bool)o)); 
			} 
			else if (o.GetType() == typeof(char)) 
			{ 
				p.WriteBytes(BitConverter.GetBytes((char)o)); 
			} 
			else if (o.GetType() == typeof(double)) 
			{ 
				p.WriteBytes(BitConverter.GetBytes((double)o)); 
			} 
			else if (o.GetType() == typeof(float)) 
			{ 
				p.WriteBytes(BitConverter.GetBytes((float)o)); 
			} 
			else if (o.GetType() == typeof(int)) 
			{ 
				p.WriteBytes(BitConverter.GetBytes((int)o)); 
			} 
			else if (o.GetType() == typeof(long)) 
			{ 
				p.WriteBytes(BitConverter.GetBytes((long)o)); 
			} 
			else if (o.GetType() == typeof(short)) 
			{ 
				p.WriteBytes(BitConverter.GetBytes((short)o)); 
			} 
			else if (o.GetType() == typeof(uint)) 
			{ 
				p.WriteBytes(BitConverter.GetBytes((uint)o)); 
			} 
			else if (o.GetType() == typeof(ulong)) 
			{ 
				p.WriteBytes(BitConverter.GetBytes((ulong)o)); 
			} 
			else if (o.GetType() == typeof(ushort)) 
			{ 
				p.WriteBytes(BitConverter.GetBytes((ushort)o)); 
			} 
			else 
			{ 
				Console.Write("Unsupported type"); 
			}
		} 

		/// <summary>
		/// Reconstruct an object of the appropriate type. The reconstructed type
		/// must have the same exact data-representation as when the object was 
		/// initially written. In other words, <see cref="GetObjectData" /> must lay
		/// the data out in a transportable fashion, and this method must be able to 
		/// retrieve the common data.
		/// </summary>
		public object CreateObject(PickleReader p, Type t) {
			if (typeof(IPickleable).IsAssignableFrom(t)) {
        // IPickleable types need a constructor taking a PickleToken; without one, GetConstructor
        // returns null and the Invoke call fails.
        ConstructorInfo c = t.GetConstructor(new Type[] { typeof(PickleToken) }); 
				object o = c.Invoke(BindingFlags.Default, null, new object[] { new PickleToken() }, System.Globalization.CultureInfo.CurrentCulture); 
				return o; 
			} else if (t.IsArray) {
				int ln = BitConverter.ToInt32(p.ReadBytes(), 0);
				// Creates an empty array of the stored count; SetObjectData fills it after Read
				// has registered it.
				Array a = Array.CreateInstance(t.GetElementType(), ln); 
				return a; 
			} else if (t == typeof(DateTime)) {
				byte[] data = p.ReadBytes();
				string s = Encoding.Unicode.GetString(data, 0, data.Length);
				return DateTime.Parse(s);
			} else if (t == typeof(string)) {
        byte[] data = p.ReadBytes(); 
				string s = Encoding.Unicode.GetString(data, 0, data.Length); 
				return s; 
			} else if (t == typeof(bool)) {
				// Primitive values are read in full here, so SetObjectData has nothing left to
				// read for them.
				return BitConverter.ToBoolean(p.ReadBytes(), 0);
			} else if (t == typeof(char)) {
				return BitConverter.ToChar(p.ReadBytes(), 0);
			} else if (t == typeof(double)) {
				return BitConverter.ToDouble(p.ReadBytes(), 0);
			} else if (t == typeof(short)) {
				return BitConverter.ToInt16(p.ReadBytes(), 0);
			} else if (t == typeof(int)) {
				return BitConverter.ToInt32(p.ReadBytes(), 0);
			} else if (t == typeof(long)) {
				return BitConverter.ToInt64(p.ReadBytes(), 0);
			} else if (t == typeof(float)) {
				return BitConverter.ToSingle(p.ReadBytes(), 0);
			} else if (t == typeof(ushort)) {
				return BitConverter.ToUInt16(p.ReadBytes(), 0);
			} else if (t == typeof(uint)) {
				return BitConverter.ToUInt32(p.ReadBytes(), 0);
			} else if (t == typeof(ulong)) {
				return BitConverter.ToUInt64(p.ReadBytes(), 0);
			} else {
        throw new PickleException("Can not unpickle "+t.FullName);
      }
		}

		/// <summary>
		/// Fills the given instance with the data read from the Pickle: 
		/// IPickleable objects restore themselves, arrays get their elements.
		/// </summary>
		public void SetObjectData(PickleReader p, object o) {
			if (typeof(IPickleable).IsAssignableFrom(o.GetType())) {
				((IPickleable)o).SetObjectData(p);
			} else if (o is Array) {
				Array a = (Array)o;
				int ln = a.Length;
        
				// Elements are read in index order, matching the order GetObjectData wrote them.
				for (int i = 0; i < ln; i++)
					a.SetValue(p.Read(), i);
			}
		}
	} 
}
