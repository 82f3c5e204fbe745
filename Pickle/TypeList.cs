/*
 * Gives each type in a pickle an index and stores the list as type and assembly names, read back
 * in the same order.
 */
using System;
using System.IO;
using System.Collections;

namespace Pickle
{
	internal class TypeList
	{
		private IList types;

		internal TypeList()
		{
			types = new ArrayList();
		}

		internal TypeList(BinaryReader br)
		{
			if (br == null)
				throw new ArgumentNullException("br");

			int count = br.ReadInt32();
			types = new ArrayList(count);

			for (int n = 0; n < count; n++)
			{
				string fqt = br.ReadString();
				// The version part is cut out of the assembly name, so the type resolves to
				// whichever version is loaded. A type that cannot be found is stored as null.
				if (fqt.IndexOf("Version=") != -1)
				{
					int start = fqt.IndexOf("Version=");
					int end = fqt.IndexOf(",", start);
					string vs = fqt.Substring(start, end - start + 1);
					fqt = fqt.Replace(vs, "");
				}
				Type t = Type.GetType(fqt, false);
				types.Add(t);
			}
		}

        /// <summary>
        /// Returns the existing index or appends. With [A,B], Add(B) returns 1 and Add(C) returns
        /// 2.
        /// </summary>
        internal int Add(Type t) {
            if (t == null)
                throw new ArgumentNullException("t");

            for (int n = 0; n < types.Count; n++) {
                if (types[n].Equals(t))
                    return n;
            } return types.Add(t);
        }

		internal Type this[int index] 
		{ 
			get { return (Type) types[index]; } 
		}

		/// <summary>
		/// Writes the count and then one name per type, in index order, as the reading constructor
		/// expects.
		/// </summary>
		internal void Write(BinaryWriter bw)
		{
			bw.Write(types.Count);
			foreach (Type t in types)
				bw.Write(String.Format("{0},{1}", t.FullName, t.Assembly.FullName));
		}
	}
}
