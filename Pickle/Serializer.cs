using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace Pickle {
	/// <summary>
	/// Pickle is a library that continues in the spirit of C#
	/// serialization. 
	/// 
	/// The Pickle library enhances the bahaviour to support 
	/// reference equilievency and also the ability to exist on 
	/// the compact framework which does not support serialization
	/// </summary>
	public class PickleWriter : IDisposable {
		/// <summary>
		/// Holds the object records only; the type table is kept apart in types and placed ahead of
		/// these bytes by ToArray and writeToStream.
		/// </summary>
		private readonly MemoryStream 	dataStream;
		private readonly BinaryWriter 	dataWriter;
		private readonly IList 		    surrogates;
		private readonly TypeList 		types;
		private readonly ReferenceList 	refs;

	/// <summary>Disposes of class, you should use this, </summary>
	public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this); // object already cleaned up
    }

    /// <summary>Disposes of the class optionally</summary>
    /// <param name="doDispose">if to do the dispose or not</param>
    /// <remarks>SC:	If doDispose is false, you should try to do some cleanup</remarks>
    public  void Dispose(bool doDispose)
    {
        // True closes both stream and writer; false only flushes them. Errors in either path are
        // swallowed.
        if(doDispose)
        {
            try
            {
                if(dataStream!=null)
                {
                    dataStream.Flush();
                    dataStream.Close();
                }
                if(dataWriter!=null)
                {
                    dataWriter.Flush();
                    dataWriter.Close();
                }
            }
            catch
            {}
        }
        else
        {
            // CleanUp, Just flush the stream
            try
            {
                if(dataStream!=null) dataStream.Flush();
                if(dataWriter!=null) dataWriter.Flush();
            }
            catch
            {}
        }
    }

		/// <summary>
		/// Constructs instance of Pickle. Users will typically construct an instance
		/// of pickle, process serialized objects and then retrieve the serialized
		/// bytes via a call to <see cref="PickleWriter.ToArray" />.
		/// </summary>
		public PickleWriter() {
			this.dataStream = new MemoryStream();
			this.dataWriter = new BinaryWriter(dataStream);
			this.surrogates = new ArrayList();
			this.types 		= new TypeList();
			this.refs 		= new ReferenceList();
		}
		/// <summary>
		/// Add another serialization surrogate. Users of Pickle can register 
		/// new surrogates with the return of the <see cref="Write" /> to provide
		/// serialization for new types */
		/// </summary>
		public void AddSurrogate(IPickleSurrogate ps) {
			// Surrogates are tried in registration order before the default one, so the first that
			// supports a type wins, even over built-in types.
			this.surrogates.Add(ps);
		}
		/// <summary>
		/// Begin serialization of the given object. This will cause either the 
		/// <see cref="IPickleable.GetObjectData" /> method to be called on the
		/// given object if it supports that interface, or the given default surrogate
		/// to be used if not (at which time <see cref="IPickleSurrogate.GetObjectData" />
		/// will be called on it with the object to serialize */
		/// </summary>
		public void Write(object o) {
			int reference;
			// Each record starts with a reference id: -1 for null, an earlier index for an object
			// already written, or a new index. Only a new object gets a type key and body after
			// it.
			bool createReference = this.refs.Add(o, out reference);
			this.dataWriter.Write(reference);
			// Yields the rest of this thread's time slice once per object written.
			Thread.Sleep(0);
			if (createReference) {
				// Add returns true only for a non-null value.
				Debug.Assert(o != null);
				int type = this.types.Add(o.GetType());
				this.dataWriter.Write(type);
				GetSurrogate(o).GetObjectData(this, o);
			}
		}

		/// <summary>
		/// Write the given set of bytes out. This performs no reference
		//// checking at all and involves no support from surrogates or
		//// Pickle proper; it emits the bytes exactly as is given.
		/// </summary>
		public void WriteBytes(byte[] data) {
			// Length prefix in bytes; PickleReader.ReadBytes reads the same count back.
			this.dataWriter.Write(data.Length);
			this.dataWriter.Write(data);
		}

		/// <summary>
		/// Retrieve the serialized form of the given object graphs. 
		/// Calls to Write must have surrounded this call. */
		/// </summary>
		public byte[] ToArray() {
			MemoryStream s = new MemoryStream();
			BinaryWriter w = new BinaryWriter(s);
			// The type table goes in front of the object data. PickleReader hands its reader to
			// TypeList before any Read, so the order must match.
			this.types.Write(w);

            // Sized from both write positions; for example, a 12 byte type table and 40 bytes of
            // data give 52.
            byte[] objdata = new byte[s.Position+this.dataStream.Position];
            Array.Copy(s.ToArray(), 0, objdata, 0, (int)s.Position );
            Array.Copy(this.dataStream.ToArray(), 0, objdata, (int)s.Position, (int)this.dataStream.Position );

            return objdata;
		}

        /// <summary>
        /// same as toArray()
        /// </summary>
        /// <param name="output">stream to write to</param>
        public void writeToStream(Stream output)
        {
            MemoryStream s = new MemoryStream();
            BinaryWriter w = new BinaryWriter(s);
            this.types.Write(w);

            // Same layout as ToArray, written straight to the stream.
            output.Write(s.ToArray(),0, (int)s.Position);
            output.Write(this.dataStream.ToArray(),0, (int)this.dataStream.Position);
        }

		private IPickleSurrogate GetSurrogate(object o) {
			foreach (IPickleSurrogate s in this.surrogates) {
				if (s.Supports(o.GetType()))
					return s;
			}
			if (DefaultSurrogate.Instance.Supports(o.GetType()))
				return DefaultSurrogate.Instance;
			throw new PickleException("Unabled to pickle type "+o.GetType().FullName);
		}
	}
	/// <summary>
	/// This class provides the ability to restore objects
	/// that have been previously serialized 
	/// </summary>
	public  class PickleReader {
		private readonly Hashtable data;
		private BinaryReader reader;
		private IList surrogates;
		private TypeList types;

		/// <summary>
		/// Construct a Pickle instance that reads all data serialized in the
		/// given byte arrays */
		/// </summary>
		public PickleReader(byte[] data) : this(new MemoryStream(data)) {}
		/// <summary>
		/// Construct a Pickle instance that reads all data found in a given stream */
		/// </summary>
		public PickleReader(Stream s) : this(new BinaryReader(s)) {}
		/// <summary>
		/// Construct a Pickle instance that add support for items in a given .NET binary reader
        /// </summary>
		public PickleReader(BinaryReader reader) {
			this.data = new Hashtable();
			this.reader = reader;
			this.surrogates = new ArrayList();
			this.types = new TypeList(reader);
		}

		/// <summary>
		/// Register another surrogate with Pickle. Users can extend the number of
		/// types serializable via Pickle by registering serialization surrogates for
		/// new types found in their assemblies (see <see cref="IPickleSurrogate" />)*/
		/// </summary>
		public void AddSurrogate(IPickleSurrogate ps) {
			this.surrogates.Add(ps);
		}
		/// <summary>
		/// Read an object from the Pickle instance This method should somehow know the 
		/// expected type (from context) and pass this along to it's surrogates
		/// for deserialization */
		/// </summary>
		public object Read() {
			int reference = this.reader.ReadInt32();
			// Null and back references carry no type key or body.
			if (reference == ReferenceList.NullReferenceId)
				return null;
			else if (this.data.ContainsKey(reference))
				return this.data[reference];
			else {
				int typeKey = this.reader.ReadInt32();
				Type t = this.types[typeKey];
				IPickleSurrogate ps = GetSurrogate(t);
				// Checked before CreateObject allocates the array.
				CheckArrayLength(t, ps);
				object o = ps.CreateObject(this, t);
				// Registered before SetObjectData so that members pointing back to this object,
				// cycles included, resolve to this same instance.
				this.data.Add(reference, o);
				ps.SetObjectData(this, o);
				return o;
			}
		}
		/// <summary>
		/// Read an vector of items written into the Pickle by calls to 
		/// <see cref="PickleWriter.WriteBytes" /> */
		/// </summary>
		public byte[] ReadBytes() {
			int length = this.reader.ReadInt32();
			Stream s = this.reader.BaseStream;
			if (s.CanSeek)
				length = (int)Math.Min((long)length, s.Length - s.Position);
			byte[] bytes = this.reader.ReadBytes(length);
			return bytes;
		}
		private void CheckArrayLength(Type t, IPickleSurrogate ps) {
			// Only the default array layout is known here; arrays from other surrogates are not
			// checked.
			if (ps != DefaultSurrogate.Instance || !t.IsArray)
				return;
			Stream s = this.reader.BaseStream;
			if (!s.CanSeek)
				return;
			long start = s.Position;
			if (s.Length - start < 8)
				return;
			// Peeks at the WriteBytes frame the default surrogate writes for arrays: a 4 byte
			// prefix, then the element count. The position is restored afterwards.
			this.reader.ReadInt32();
			int ln = this.reader.ReadInt32();
			s.Position = start;
			// every element is stored with at least a 4 byte reference
			if (ln > (s.Length - start - 8) / 4)
				throw new PickleException("Array length exceeds pickled data for "+t.FullName);
		}
		/// <summary>
		/// Same lookup order as PickleWriter.GetSurrogate; both sides must register the same
		/// surrogates in the same order.
		/// </summary>
		private IPickleSurrogate GetSurrogate(Type t) {
			foreach (IPickleSurrogate s in this.surrogates) {
				if (s.Supports(t))
					return s;
			}
			if (DefaultSurrogate.Instance.Supports(t))
				return DefaultSurrogate.Instance;
			throw new PickleException("Can not unpickle type "+t.FullName);
		}
	}
	/// <summary>
	/// Pickles defines a 'Primitive' sort of token that can be created during unpickling
	/// that acts as a placeholder for "no data serialized to this type" */
	/// </summary>
	public sealed class PickleToken {
		/// <summary>
		/// Only this assembly can create tokens, so the token constructor of an IPickleable type is
		/// reached through CreateObject.
		/// </summary>
		internal PickleToken() {}
	}
}
