/*
 * Stream helpers for reading whole contents and for copying with progress callbacks. Every helper
 * except Monitor closes and disposes the stream it is given, whether it finishes or fails. The
 * public CopyTo also closes the destination, so callers hand over ownership of both streams.
 */
namespace Draridex.Commons.Extensions
{
    #region Using Directives

    using System;
    using System.IO;

    #endregion

    public static class StreamExtensions
    {
        public static byte[] ReadBytes(this Stream stream, long count)
        {
            try
            {
                var bytes = new byte[count];
                var offset = 0;
                // Reads until count bytes have arrived or Read returns zero. The array keeps its
                // requested length, so with count 10 and only six bytes left, the last four stay
                // zero.
                while (offset != count)
                {
                    var size = stream.Read(bytes, offset, bytes.Length - offset);
                    if (size <= 0)
                    {
                        break;
                    }

                    offset += size;
                }

                return bytes;
            }
            finally
            {
                stream.Close();
                stream.Dispose();
            }
        }

        public static byte[] ReadBytesToEnd(this Stream stream)
        {
            try
            {
                using (var memory = new MemoryStream())
                {
                    // Four arguments bind to the private overload, with a 1 KiB buffer and no
                    // callbacks.
                    stream.CopyTo(memory, null, null, 1024);
                    return memory.ToArray();
                }
            }
            finally
            {
                stream.Close();
                stream.Dispose();
            }
        }

        public static void CopyTo(
            this Stream source, Stream destination, Action<long> totalNotifier, Action<int> partNotifier)
        {
            try
            {
                source.CopyTo(destination, totalNotifier, partNotifier, 65536);
            }
            finally
            {
                source.Close();
                source.Dispose();
                // The destination is flushed before it is closed, even when the copy throws.
                destination.Flush();
                destination.Close();
                destination.Dispose();
            }
        }

        private static void CopyTo(
            this Stream source,
            Stream destination,
            Action<long> totalNotifier,
            Action<int> partNotifier,
            int size)
        {
            var bytes = new byte[size];
            long count = 0;
            while (true)
            {
                // Example with a 64 KiB buffer and a 150,000-byte source where each Read fills the
                // buffer: partNotifier receives 65536, 65536 and 18928, and totalNotifier receives
                // 65536, 131072 and 150000. Both callbacks run after the chunk has been written.
                var n = source.Read(bytes, 0, bytes.Length);
                if (n <= 0)
                {
                    break;
                }

                count += n;

                destination.Write(bytes, 0, n);

                if (partNotifier != null)
                {
                    partNotifier(n);
                }

                if (totalNotifier != null)
                {
                    totalNotifier(count);
                }
            }
        }

        public static string ReadStringToEnd(this Stream stream)
        {
            try
            {
                // StreamReader defaults to UTF-8 and detects a byte order mark.
                using (var reader = new StreamReader(stream))
                {
                    return reader.ReadToEnd();
                }
            }
            finally
            {
                stream.Close();
                stream.Dispose();
            }
        }

        /// <summary>
        /// Only wraps the stream in a MonitoredStream; unlike the other helpers, it leaves the
        /// stream open.
        /// </summary>
        public static MonitoredStream Monitor(this Stream stream)
        {
            return new MonitoredStream(stream);
        }
    }
}
