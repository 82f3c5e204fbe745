/*
 * Pairs a path string with any object in one mutable record; the constructor sets both, and
 * neither property checks its value.
 */
namespace Evvaro
{
    public class serializeEntry
    {
        private string m_path = "";
        public string path
        {
            get { return m_path; }
            set { m_path = value; }
        }

        private object m_toSerialize = null;
        public object toSerialize
        {
            get { return m_toSerialize; }
            set { m_toSerialize = value; }
        }

        public serializeEntry(string Path, object toSave)
        {
            path = Path;
            toSerialize = toSave;
        }
    }
}
