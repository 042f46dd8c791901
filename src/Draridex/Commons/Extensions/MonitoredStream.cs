namespace Draridex.Commons.Extensions
{
    #region Using Directives

    using System;
    using System.IO;

    #endregion

    /// <summary>
    /// Passes every call to the inner stream and raises DataRead with the bytes of each read.
    /// </summary>
    public sealed class MonitoredStream : Stream
    {
        private readonly Stream inner;

        public MonitoredStream(Stream inner)
        {
            this.inner = inner;
        }

        public event EventHandler<DataReadEventArgs> DataRead;

        public override bool CanRead { get { return inner.CanRead; } }

        public override bool CanSeek { get { return inner.CanSeek; } }

        public override bool CanWrite { get { return inner.CanWrite; } }

        public override long Length { get { return inner.Length; } }

        public override long Position
        {
            get { return inner.Position; }
            set { inner.Position = value; }
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            var bytes = inner.Read(buffer, offset, count);
            // Copied to a local so a handler removed on another thread between the check and the
            // call cannot leave it null.
            var handler = DataRead;
            // A read of zero bytes (end of stream) raises nothing. The event carries only the
            // count read.
            if (handler != null && bytes > 0)
            {
                handler(this, new DataReadEventArgs(bytes));
            }
            return bytes;
        }

        /// <summary>
        /// Writes pass straight through and raise no event.
        /// </summary>
        public override void Write(byte[] buffer, int offset, int count)
        {
            inner.Write(buffer, offset, count);
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            return inner.Seek(offset, origin);
        }

        public override void SetLength(long value)
        {
            inner.SetLength(value);
        }

        public override void Flush()
        {
            inner.Flush();
        }

        protected override void Dispose(bool disposing)
        {
            // Disposing this stream also disposes the inner one.
            if (disposing)
            {
                inner.Dispose();
            }
            base.Dispose(disposing);
        }
    }

    public sealed class DataReadEventArgs : EventArgs
    {
        private readonly int bytes;

        public DataReadEventArgs(int bytes)
        {
            this.bytes = bytes;
        }

        public int Bytes
        {
            get { return bytes; }
        }
    }
}
