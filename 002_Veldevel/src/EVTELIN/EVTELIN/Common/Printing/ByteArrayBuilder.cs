/*
 * Collects bytes in an in-memory stream through chained Append calls, each writing at the stream's
 * current position. Because of that, Rewind or Seek make later appends overwrite existing bytes
 * instead of inserting. ToArray and ToString always return the whole content, whatever the
 * position, and Clear swaps in a fresh stream. The builder owns the stream and releases it through
 * the standard dispose pattern.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace EVTELIN.Common.Printing
{
    public class ByteArrayBuilder : IDisposable
    {
        private const byte StreamTrue = 1;
        private const byte StreamFalse = 0;
        /// <summary>
        /// Clear replaces this stream rather than emptying it, and every read and write goes
        /// through it.
        /// </summary>
        private MemoryStream store = new MemoryStream();
        private bool disposed;

        #region Properties

        public int Length
        {
            get
            {
                // Counts every byte written, not the current position; the cast assumes the
                // content stays under int.MaxValue bytes.
                return (int)this.store.Length;
            }
        }

        #endregion

        #region Constructors

        public ByteArrayBuilder()
        {
        }
        #endregion

        #region Methods

        public ByteArrayBuilder Append(byte b)
        {
            this.AddBytes(new byte[] { b });
            return this;
        }

        public ByteArrayBuilder Append(IEnumerable<byte> b)
        {
            // A byte array is written as is, which avoids the copy that ToArray would make for
            // other sequences.
            if (b is byte[])
            {
                this.AddBytes((byte[])b);
                return this;
            }

            this.AddBytes(b.ToArray());
            return this;
        }

        public void Clear()
        {
            this.store.Close();
            this.store.Dispose();
            this.store = new MemoryStream();
        }

        public void Rewind()
        {
            // Length does not change here, so bytes appended afterwards overwrite from offset 0
            // until they pass the old end.
            this.store.Seek(0, SeekOrigin.Begin);
        }
        public void Seek(int position)
        {
            this.store.Seek(position, SeekOrigin.Begin);
        }
        public byte[] ToArray()
        {
            byte[] bytesArray = new byte[this.Length];
            // GetBuffer exposes the stream's internal buffer, which is usually larger than the
            // data written, so only the first Length bytes are copied.
            Array.Copy(this.store.GetBuffer(), bytesArray, this.Length);
            return bytesArray;
        }

        public override string ToString()
        {
            return System.Convert.ToBase64String(ToArray());
        }

        private void AddBytes(byte[] byteArray)
        {
            this.store.Write(byteArray, 0, byteArray.Length);
        }

        private byte[] GetBytes(int length)
        {
            byte[] bytes = new byte[length];
            if (length > 0)
            {
                // Reads from the current position, so a Rewind or Seek has to come first; a short
                // read throws instead of returning partial data.
                int count = this.store.Read(bytes, 0, length);
                if (count != length)
                {
                    throw new InvalidOperationException(string.Format("Buffer did not contain {0} bytes, only {1} bytes were read.", length, count));
                }
            }

            return bytes;
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (this.disposed)
            {
                return;
            }

            if (disposing)
            {
                if (this.store != null)
                {
                    this.store.Close();
                    this.store.Dispose();
                }
            }

            this.disposed = true;
        }

        ~ByteArrayBuilder()
        {
            // The finalizer passes false, so the managed stream is not touched here.
            this.Dispose(false);
        }

        #endregion
    }
}
