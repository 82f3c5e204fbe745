/*
 * Queues objects to be pickled to files by one background thread, and reads such files back with
 * the same collection surrogates. serializeObject adds a path and object pair to the shared toSave
 * list unless an equal object is already waiting. SerializeThread writes the entry at the head,
 * then removes it and pauses. The pause lasts about five seconds unless waitUntilEmpty or faster
 * has raised the thread's priority. serialize and deserializeObject can also be called directly,
 * with no queue involved.
 */
using System;
using Pickle;
using System.Collections.Generic;
using System.IO;
using System.Collections;
using System.Threading;
using System.Globalization;

namespace Evvaro
{
    public class Serializer
    {
        private ThreadStart starter;
        private Thread saver;
        /// <summary>
        /// Created by the first getInstance call, and that call also starts the worker thread.
        /// </summary>
        private static Serializer instance;
        /// <summary>
        /// The surrogates are static, so serialize and deserializeObject register the same
        /// instances on every writer and reader.
        /// </summary>
        private static IPickleSurrogate surrogate = new ListSurrogate();
        private static IPickleSurrogate stackSurrogate = new StackSurrogate();
        private static IPickleSurrogate hashSurrogate = new HashSurrogate();
        private static IPickleSurrogate queueSurrogate = new QueueSurrogate();
        /// <summary>
        /// Holds serializeEntry items in arrival order, and index 0 is the one being written. The
        /// synchronized wrapper locks each single call, not a sequence of calls.
        /// </summary>
        private ArrayList toSave = ArrayList.Synchronized(new ArrayList());
        /// <summary>
        /// Read by SerializeThread at the top of each pass, so after stop the thread ends once its
        /// current pause is over.
        /// </summary>
        private bool running = true;       
       
        /// <summary>
        /// Starting the thread here means the worker runs as soon as the singleton exists.
        /// </summary>
        private Serializer()
        {
            starter = new ThreadStart(SerializeThread);
            saver = new Thread(starter);
            saver.Priority = ThreadPriority.BelowNormal;           
            saver.Start();
        }
        /// <summary>
        /// Entries still in toSave when the loop exits are not written.
        /// </summary>
        public void stop()
        {
            running = false;
        }
        /// <summary>
        /// The count includes the entry currently being written.
        /// </summary>
        public int getQueueLenght()
        {
            return toSave.Count;
        }

        /// <summary>
        /// The raised priority also shortens SerializeThread's pause after each entry from about
        /// five seconds to about a millisecond. It polls every 200 ms and returns once the last
        /// entry has been written and removed.
        /// </summary>
        public void waitUntilEmpty(){
            saver.Priority = ThreadPriority.AboveNormal;

            while(toSave.Count >0)
                Thread.Sleep(200);

            // Set to Normal rather than back to BelowNormal, and since Normal is not AboveNormal,
            // the long pause applies again.
            saver.Priority = ThreadPriority.Normal;
        }

        /// <summary>
        /// The priority stays raised until waitUntilEmpty resets it, so every later entry gets the
        /// short pause.
        /// </summary>
        public void faster(){
            saver.Priority = ThreadPriority.AboveNormal;

        }
        /// <summary>
        /// Each pass writes at most one entry, so ten queued entries at normal priority take about
        /// fifty seconds.
        /// </summary>
        private void SerializeThread()
        {
            while (running)
            {
                if (toSave.Count > 0)
                {
                    try
                    {
                        // The entry stays at index 0 while it is written, so waitUntilEmpty does
                        // not return early.
                        serialize(((serializeEntry)toSave[0]).path, ((serializeEntry)toSave[0]).toSerialize);

                    }
                    catch (Exception ex)
                    {
                        // serialize catches its own errors, so this catch only sees failures
                        // around it, such as the casts. Either way the entry is dropped, not
                        // retried.
                        Console.Write(ex.ToString());
                    }
                    finally
                    {
                        // Removing the entry in finally keeps a failing entry from blocking the
                        // queue for ever.
                        toSave.RemoveAt(0);

                    }
                    // The thread checks its own priority, which is the only signal faster and
                    // waitUntilEmpty send it.
                    if (Thread.CurrentThread.Priority == ThreadPriority.AboveNormal)
                    {
                        Thread.Sleep(0);
                        Thread.Sleep(1);
                    }
                    else
                    {
                        Thread.Sleep(0);
                        Thread.Sleep(1);
                        Thread.Sleep(5000);
                    }   

                }
                else
                {
                    // When the queue is empty, it is checked about once a second.
                    Thread.Sleep(1000);
                    Thread.Sleep(0);
                    Thread.Sleep(1);
                }
            }
        }
        /// <summary>
        /// Compares with Equals, so an object equal to one already waiting is treated as already
        /// queued whatever its path. The first entry may be being written already, so it does not
        /// count.
        /// </summary>
        private Boolean isObjectInQueue(object objToSave)
        {
            Boolean isIn = false;

            // Locking SyncRoot keeps the list from changing between reading Count and indexing,
            // which the per-call locking does not cover.
            lock (toSave.SyncRoot)
            {
                for (int i = 1; i < toSave.Count; i++)
                {
                    if (((serializeEntry)toSave[i]).toSerialize.Equals(objToSave))
                    {
                        isIn = true;

                        break;
                    }
                }
            }

            return isIn;
        }
        /// <summary>
        /// Appends with no duplicate check, unlike serializeObject.
        /// </summary>
        public void addToQueue(serializeEntry entry)
        {
            toSave.Add(entry);

        }
        public static Serializer getInstance()
        {
            if (instance == null)
                instance = new Serializer();
            return instance;

        }
        /// <summary>
        /// Returns before anything is written, and the file appears only when the worker reaches
        /// the entry.
        /// </summary>
        public static void serializeObject(string path, object toSerialize)
        {
           if(!getInstance().isObjectInQueue(toSerialize))
               getInstance().addToQueue(new serializeEntry(path, toSerialize));
            
        }
        /// <summary>
        /// Runs synchronously on the caller's thread. Errors are printed, not rethrown.
        /// </summary>
        public static void serialize(string path, object toSerialize)
        {
            try
            {
                string directoryPath = Path.GetDirectoryName(path);
                if (!Directory.Exists(directoryPath))
                    Directory.CreateDirectory(directoryPath);

                // The whole object graph is pickled in memory before the file is opened, so if
                // pickling throws, an existing file at path is left untouched.
                PickleWriter pickle = new PickleWriter();
                pickle.AddSurrogate(queueSurrogate);
                pickle.AddSurrogate(stackSurrogate);
                pickle.AddSurrogate(hashSurrogate);
                pickle.AddSurrogate(surrogate);
                pickle.Write(toSerialize);
                // FileMode.Create replaces any existing file at path.
                FileStream fileStream = new FileStream(path, FileMode.Create);
                pickle.writeToStream(fileStream);
                fileStream.Close();
            }
            catch (Exception ex)
            {
                Console.Write(ex);
            }
        }

        /// <summary>
        /// Returns null both when the file is missing and when reading fails.
        /// </summary>
        public static Object deserializeObject(string path)
        {
            if (!File.Exists(path))
                return null;

            try
            {
                FileStream fileStream = new FileStream(path, FileMode.Open);
                PickleReader pickle = new PickleReader(fileStream);
                pickle.AddSurrogate(stackSurrogate);
                pickle.AddSurrogate(queueSurrogate);
                pickle.AddSurrogate(hashSurrogate);
                pickle.AddSurrogate(surrogate);
                Object unpickledObject = pickle.Read();
                fileStream.Close();
                return unpickledObject;
            }
            catch (Exception)
            {
                return null;
            }
        }

    }
    /// <summary>
    /// Matches ArrayList and its subclasses, and stores the count followed by each item, which
    /// SetObjectData reads back in the same order into the empty list from CreateObject.
    /// </summary>
    public class ListSurrogate : IPickleSurrogate
    {
        #region IPickleSurrogate Members

        public bool Supports(Type type)
        {
            return typeof(ArrayList).IsAssignableFrom(type);
        }

        public void GetObjectData(PickleWriter p, object o)
        {
            ArrayList list = new ArrayList((ICollection)o);
            p.Write(list.Count);
            foreach (object v in list)
                p.Write(v);
        }

        public object CreateObject(PickleReader p, Type t)
        {
            return new ArrayList();
        }

        public void SetObjectData(PickleReader p, object o)
        {
            IList list = (IList)o;
            int count = (int)p.Read();
            for (int i = 0; i < count; i++)
                list.Add(p.Read());
        }
        #endregion
    }
    public class StackSurrogate : IPickleSurrogate
    {
        #region IPickleSurrogate Members

        public bool Supports(Type type)
        {
            return typeof(Stack).IsAssignableFrom(type);
        }

        /// <summary>
        /// Writes from the top down without taking items off, so the stack is unchanged when this
        /// returns.
        /// </summary>
        public void GetObjectData(PickleWriter p, object o)
        {
            // count is taken before writing, and ToArray lists the items top first.
            Stack stack = (Stack)o;
            int count = stack.Count;
            p.Write(stack.Count);
            object[] items = stack.ToArray();
            for (int i = 0; i < count; i++)
            {
                p.Write(items[i]);
            }
        }

        public object CreateObject(PickleReader p, Type t)
        {
            return new Stack();
        }

        public void SetObjectData(PickleReader p, object o)
        {
            Stack stack = (Stack)o;
            int count = (int)p.Read();
            for (int i = 0; i < count; i++)
                stack.Push(p.Read());
        }
        #endregion
    }
    /// <summary>
    /// Stores the count and then alternating key and value, one pair per key.
    /// </summary>
    public class HashSurrogate : IPickleSurrogate
    {
        #region IPickleSurrogate Members

        public bool Supports(Type type)
        {
            return typeof(Hashtable).IsAssignableFrom(type);
        }

        public void GetObjectData(PickleWriter p, object o)
        {
            Hashtable hashtable = (Hashtable)o;
            p.Write(hashtable.Count);

            Object[] keys = new object[hashtable.Keys.Count];
            hashtable.Keys.CopyTo(keys, 0);

            for (int i = 0; i < keys.Length; i++)
            {
                p.Write(keys[i]);
                p.Write(hashtable[keys[i]]);
                // The two sleeps run for every pair, so a table of 1000 entries spends at least
                // about a second sleeping.
                Thread.Sleep(0);
                Thread.Sleep(1);
            }
        }

        public object CreateObject(PickleReader p, Type t)
        {
            return new Hashtable();
        }

        public void SetObjectData(PickleReader p, object o)
        {
            Hashtable hashtable = (Hashtable)o;
            int count = (int)p.Read();
            for (int i = 0; i < count; i++)
            {
                object key = p.Read();
                object val = p.Read();
                // Add throws on a repeated key, which ends the read.
                hashtable.Add(key, val);
            }
        }
        #endregion
    }
    public class QueueSurrogate : IPickleSurrogate
    {
        #region IPickleSurrogate Members

        public bool Supports(Type type)
        {
            return typeof(Queue).IsAssignableFrom(type);
        }

        /// <summary>
        /// Each item is dequeued, written and enqueued again, exactly count times. For example,
        /// [A,B,C] is written as A,B,C and ends as [A,B,C], so the queue keeps its order.
        /// </summary>
        public void GetObjectData(PickleWriter p, object o)
        {
            Queue queue = (Queue)o;
            int count = queue.Count;
            p.Write(queue.Count);
            for (int i = 0; i < count; i++)
            {
                object x = queue.Dequeue();
                p.Write(x);
                queue.Enqueue(x);
            }
        }

        public object CreateObject(PickleReader p, Type t)
        {
            return new Queue();
        }

        public void SetObjectData(PickleReader p, object o)
        {
            Queue queue = (Queue)o;
            int count = (int)p.Read();
            for (int i = 0; i < count; i++)
                queue.Enqueue(p.Read());
        }
        #endregion
    }
    /// <summary>
    /// Stored as text to whole seconds, so 12:30:45.678 reads back as 12:30:45. Writing and parsing
    /// both use the current culture's day and month names.
    /// </summary>
    public class DateTimeSurrogate : IPickleSurrogate
    {
        #region IPickleSurrogate Members

        public bool Supports(Type type)
        {
            return typeof(DateTime).IsAssignableFrom(type);
        }

        public void GetObjectData(PickleWriter p, object o)
        {
            DateTime d = (DateTime)o;
            string toSave = d.ToString("ddd, dd MMM yyyy HH:mm:ss");
            p.Write(toSave);

        }

        /// <summary>
        /// A DateTime cannot be filled in after it is made, so the stored value is read here and
        /// SetObjectData has nothing left to read.
        /// </summary>
        public object CreateObject(PickleReader p, Type t)
        {
            return DateTime.ParseExact((string)p.Read(), "ddd, dd MMM yyyy HH:mm:ss", CultureInfo.CurrentCulture);
        }

        public void SetObjectData(PickleReader p, object o)
        {
        }
        #endregion
    }


}
