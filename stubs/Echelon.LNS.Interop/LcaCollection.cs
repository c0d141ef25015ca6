// Stand-in for the LNS object server's COM interop (Echelon.LNS.Interop): the collection shape
// shared by every LNS collection. Items are kept in memory, 1-based, and found by position, name
// or handle.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

// The tests build device interfaces the way an imported interface file would.
[assembly: InternalsVisibleTo("Tests")]

namespace Echelon.LNS.Interop
{
    public class LcaCollection<T> where T : LcaObject
    {
        internal readonly List<T> items = new List<T>();

        public int Count { get { return items.Count; } }

        /// <summary>
        /// The object that owns this collection.
        /// </summary>
        public object Parent { get; internal set; }

        /// <summary>
        /// A number is a 1-based position, a string is a name (names match without regard to case).
        /// </summary>
        [System.Runtime.CompilerServices.IndexerName("ItemOf")]
        public T this[object index] { get { return Item(index); } }

        public LcaCollection<T> _Item { get { return this; } }

        public T get__Item(object index) { return Item(index); }

        public T Item(object index)
        {
            if (index is string)
            {
                T named = items.Find(i => string.Equals(i._Name, (string)index, StringComparison.OrdinalIgnoreCase));
                if (named == null) throw new LcaException("No object named '" + index + "' in the collection");
                return named;
            }
            int position = Convert.ToInt32(index);
            if (position < 1 || position > items.Count) throw new LcaException("Index " + position + " is outside the collection (1.." + items.Count + ")");
            return items[position - 1];
        }

        public virtual T ItemByHandle(int handle)
        {
            T found = items.Find(i => i.Handle == handle);
            if (found == null) throw new LcaException("No object with handle " + handle + " in the collection");
            return found;
        }

        internal T AddItem(T item)
        {
            if (items.Exists(i => string.Equals(i._Name, item._Name, StringComparison.OrdinalIgnoreCase)))
                throw new LcaException("LNS, #3: an object named '" + item._Name + "' already exists");
            items.Add(item);
            return item;
        }

        internal void RemoveItem(object index)
        {
            items.Remove(Item(index));
        }
    }

    public class LcaObject
    {
        private static int lastHandle;

        internal LcaObject(string name)
        {
            _Name = name;
            Handle = System.Threading.Interlocked.Increment(ref lastHandle);
        }

        public string _Name { get; set; }

        public string Name { get { return _Name; } set { _Name = value; } }

        public int Handle { get; internal set; }
    }

    public class LcaException : Exception
    {
        public LcaException(string message) : base(message) { }
    }
}
