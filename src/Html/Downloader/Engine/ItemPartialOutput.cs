/*
 * Keeps a download's output as part files on disk, with an XML sidecar listing them.
 * ItemOutputSerializer loads and saves that list of filename, offset and progress.
 * ItemOutputWriter holds one open stream per part file, appends received bytes to it and joins the
 * parts into the final file. On load, progress is taken from each part file's size, and Write
 * raises Progress by each count it appends, so the two match after every successful write.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml.Linq;

namespace Html.Downloader.Engine
{
	/// <summary>
	/// Immutable holder filled once by its constructor; Count is nullable, and nothing here checks
	/// or interprets the four values.
	/// </summary>
	internal sealed class ItemOutputRange
	{
		private readonly long start;
		private readonly long ? count;
		private readonly Boolean shared;
		private readonly Int32 weight;
		public ItemOutputRange(Int64 start, Int64 ? count, Boolean shared, Int32 weight)
		{
			this.start = start;
			this.count = count;
			this.shared = shared;
			this.weight = weight;
		}
		public Int64 Start
		{
			get
			{
				return start;
			}
		}
		public Int64 ? Count
		{
			get
			{
				return count;
			}
		}
		public Boolean Shared
		{
			get
			{
				return shared;
			}
		}
		public Int32 Weight
		{
			get
			{
				return weight;
			}
		}
	}
	internal sealed class ItemOutputSerializer
	{
		public ItemOutputPart[] Deserialize(String filename)
		{
			XDocument doc;
			if (File.Exists(filename + ".xml"))
			{
				doc = XDocument.Load(filename + ".xml");
			}
			else
			{
				// Without a sidecar the whole output is one part at offset 0, whose progress is
				// whatever the file already holds, or 0 when it does not exist yet.
				Int64 length = File.Exists(filename) ? new FileInfo(filename)
					.Length : 0;
				return new ItemOutputPart[1] {
					new ItemOutputPart(filename, 0)
					{
						Progress = length
					}
				};
			}
			// Each Part element yields one part, in document order. The stored Progress is parsed
			// but then replaced by the part file's current length, so bytes written after the last
			// save are counted; Int64.Parse throws on a non-numeric Offset or Progress.
			IEnumerable<ItemOutputPart> results = doc.Root.Elements("Part")
				.Select(part => new
				{
					part,
					filename = part.Element("Filename")
						.Value
				})
				.Select(e => new
				{
					e,
					offset = Int64.Parse(e.part.Element("Offset")
						.Value)
				})
				.Select(e => new
				{
					e,
					progress = Int64.Parse(e.e.part.Element("Progress")
						.Value)
				})
				.Select(e => new
				{
					e,
					size = File.Exists(e.e.e.filename) ? new FileInfo(e.e.e.filename)
						.Length : 0
				})
				.Select(e => new ItemOutputPart(e.e.e.e.filename, e.e.e.offset)
				{
					Progress = e.size
				});
			return results.ToArray();
		}
		public void Serialize(String filename, ItemOutputPart[] parts)
		{
			IEnumerable<XElement> elements = parts.Select(part => new XElement("Part", new XElement("Filename", part.Filename), new XElement("Offset", part.Offset), new XElement("Progress", part.Progress)));
			XDocument document = new XDocument(new XElement("Parts", elements.ToArray()));
			// The sidecar name must stay filename + ".xml", since Deserialize looks for exactly
			// that name. It is written beside and then renamed over the last one, so an exit while
			// it is written leaves that one whole; in a finally block, which the thread abort of a
			// stop waits for, so a stop leaves no file half written and held open.
			try
			{
			}
			finally
			{
				document.Save(filename + ".xml.tmp");
				if (File.Exists(filename + ".xml"))
					File.Replace(filename + ".xml.tmp", filename + ".xml", null);
				else
					File.Move(filename + ".xml.tmp", filename + ".xml");
			}
		}
	}
	internal sealed class ItemOutputWriter
	{
		/// <summary>
		/// One stream per filename, opened on first use and kept until CleanUp; every method that
		/// touches it is synchronized on this instance.
		/// </summary>
		private readonly Dictionary<String, FileStream> files = new Dictionary<String, FileStream>();
		[MethodImpl(MethodImplOptions.Synchronized)]
		public Byte[] GetBytes(ItemOutputPart part, Int32 count)
		{
			Stream file = GetStream(part.Filename);
			Byte[] result = new Byte[count];
			// Reads the first count bytes of the part, then always moves back to the end so a
			// later Write still appends.
			file.Seek(0, SeekOrigin.Begin);
			try
			{
				file.Read(result, 0, count);
				return result;
			}
			finally
			{
				file.Seek(0, SeekOrigin.End);
			}
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		public void Write(ItemOutputPart part, Int64 offset, Byte[] data, Int32 count)
		{
			Stream file = GetStream(part.Filename);
			// Parts only grow at their end: for a 1000-byte file only offset 1000 is accepted, and
			// any other offset throws before anything is written.
			if (file.Length != offset)
			{
				throw new InvalidOperationException("File should be appended at end. Check your code.");
			}
			file.Seek(0, SeekOrigin.End);
			file.Write(data, 0, count);
			file.Flush();
			part.Progress += count;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		public void CleanUp()
		{
			foreach (FileStream data in files.Values)
			{
				data.Flush();
				data.Close();
				data.Dispose();
			}
			// Emptied so the next GetStream reopens the file instead of returning a closed stream.
			files.Clear();
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		public void SaveAs(String filename, params String[] parts)
		{
			// A single part is copied, so saving an unfinished download keeps its part. Cached
			// streams are closed first so the file is not held open during the copy.
			if (parts.Length == 1)
			{
				CleanUp();
				File.Copy(parts[0], filename);
				return;
			}
			Byte[] buffer = new Byte[65536];
			// Parts are joined in the order given; ToArray below opens or reuses every stream
			// before copying, and those streams stay cached afterwards.
			IEnumerable<Stream> streams = parts.Select(part => GetStream(part));
			// FileMode.Create truncates an existing destination, whereas the single-part File.Copy
			// fails when the destination exists.
			using (FileStream dest = File.Open(filename, FileMode.Create, FileAccess.Write, FileShare.None))
			{
				foreach (Stream dataFileStream in streams.ToArray())
				{
					dataFileStream.Seek(0, SeekOrigin.Begin);
					try
					{
						Int32 readed;
						while ((readed = dataFileStream.Read(buffer, 0, buffer.Length)) > 0)
						{
							dest.Write(buffer, 0, readed);
						}
						dest.Flush();
					}
					finally
					{
						dataFileStream.Seek(0, SeekOrigin.End);
					}
				}
				dest.Close();
			}
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		private Stream GetStream(String filename)
		{
			if (!files.ContainsKey(filename))
			{
				files.Add(filename, File.Open(filename, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite));
			}
			return files[filename];
		}
	}
	internal sealed class ItemOutputEventArgs : EventArgs
	{
		private readonly DownloadItem owner;
		private readonly Int64 progress;
		public ItemOutputEventArgs(DownloadItem owner, Int64 progress)
		{
			this.owner = owner;
			this.progress = progress;
		}
		public DownloadItem Owner
		{
			get
			{
				return owner;
			}
		}
		public Int64 Progress
		{
			get
			{
				return progress;
			}
		}
	}
}
