using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace PRILEREN
{
    /// <summary>
    /// Represents a collection of PRILEREN readers
    /// </summary>
    [ClassInterface(ClassInterfaceType.None), ProgId("Prileren.ReaderCollection")]
    [ComVisible(true)]
    public class ReaderCollection : IReaderCollection
    {
        /// <summary>
        /// Internal constructor, so only this library can create collections; COM clients receive
        /// them ready made.
        /// </summary>
        internal ReaderCollection() { }
        /// <summary>
        /// A unmutable colletion of Reader objects
        /// </summary>
        internal List<Reader> readers = new List<Reader>();

        /// <summary>
        /// A Reader object 
        /// </summary>
        /// <param name="index">Index</param>
        /// <returns>Reader object</returns>
        public Reader this[int index]
        {
            // Throws ArgumentOutOfRangeException for an index outside 0..Count-1.
            get { return this.readers[index]; }
        }

        /// <summary>
        /// A Reader object
        /// </summary>
        /// <param name="name">Name of the Reader</param>
        /// <returns>Reader object</returns>
        public Reader this[string name]
        {
            get
            {
                // Linear search with an exact, case-sensitive match; when names repeat, the first
                // reader added wins, and null is returned if none matches.
                foreach (Reader reader in this.readers)
                    if (reader.Name == name) return reader;
                return null;
            }
        }

        #region [Modifiers]
        /// <summary>
        /// Add a Reader to the collection
        /// </summary>
        /// <param name="reader">Reader that will be added</param>
        internal void AddReader(Reader reader)
        {
            // Duplicates are not checked, so the same reader or name can be added twice.
            this.readers.Add(reader);
        }

        /// <summary>
        /// Remove the Reader from the collection
        /// </summary>
        /// <param name="reader">Reader that will be removed</param>
        internal void RemoveReader(Reader reader)
        {
            // Removes only the first occurrence and does nothing if the reader is absent.
            this.readers.Remove(reader);
        }

        /// <summary>
        /// Remove the Reader at the index from the collection
        /// </summary>
        /// <param name="index">Index of the reader that will be removed</param>
        internal void RemoveReaderAt(int index)
        {
            this.readers.RemoveAt(index);
        }

        /// <summary>
        /// Remove all readers from the collection
        /// </summary>
        internal void ClearReaders()
        {
            this.readers.Clear();
        }
        #endregion

        #region [Properties]
        /// <summary>
        /// The number of readers in the collection
        /// </summary>
        public int Count
        {
            get { return this.readers.Count; }
        }
        #endregion

        #region [Methods]
        /// <summary>
        /// Searches a specified Reader and returns the zero-based index of the first occurrence within the entire System.Collections.Generic.List`1.
        /// </summary>
        /// <param name="reader">This object represent the reader that will be searched</param>
        /// <returns>Zero-based index of the Reader passed. If the reader are not found, returns -1</returns>
        public int IndexOf(Reader reader)
        {
            return this.readers.IndexOf(reader);
        }

        /// <summary>
        /// Indicates if the reader's name exists
        /// </summary>
        /// <param name="name">Reader's name that will be searched</param>
        /// <returns>True if the reader's name exists in the collection, false if otherwise</returns>
        public bool Contains(string name)
        {
            // Same exact, case-sensitive comparison as the name indexer.
            foreach (Reader reader in this.readers)
                if (reader.Name == name) return true;
            return false;
        }
        #endregion
    }
}
