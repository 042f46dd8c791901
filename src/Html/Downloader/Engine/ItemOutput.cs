/*
 * Tracks the bytes of one download item on disk, either as one finished file or, when the filename
 * ends in ".md", as numbered part files "name.N", each holding a contiguous run from a recorded
 * offset, with the part list loaded by the serializer from that filename and saved again after
 * every write. Downloaders ask GetPartToDownload for a free or shared byte range, which stays in
 * the active range list until RemovePart, then push data through SetData, which appends to the
 * matching part and reports progress to the owner and to ProgressChanged. SaveAs, CompleteAs and
 * RelocateTo join or move the part files, and most public members lock the instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Runtime.CompilerServices;

namespace Html.Downloader.Engine
{
	internal sealed class ItemOutput
	{
		private readonly DownloadItem owner;
		private readonly ItemOutputSerializer serializer;
		private readonly ItemOutputWriter writer;

		private string filename;
		/// <summary>
		/// Part files of a ".md" download; empty when the filename names a finished file.
		/// </summary>
		private List<ItemOutputPart> parts;
		/// <summary>
		/// Ranges handed out by GetPartToDownload and not yet returned through RemovePart;
		/// free-space searches treat them as taken.
		/// </summary>
		private List<ItemOutputRange> ranges;

		public ItemOutput(DownloadItem owner)
		{
			this.owner = owner;
			this.serializer = new ItemOutputSerializer();
			this.writer = new ItemOutputWriter();
			this.parts = new List<ItemOutputPart>();
			this.ranges = new List<ItemOutputRange>();
			this.filename = string.Empty;
		}

		private EventHandler<ItemOutputEventArgs> progressChanged;

		public event EventHandler<ItemOutputEventArgs> ProgressChanged
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.progressChanged += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.progressChanged -= value;
			}
		}
		/// <summary>
		/// The delegate is copied to a local first, so a handler removed between the null check and
		/// the call cannot cause a null invocation.
		/// </summary>
		private void OnProgressChanged(long progress)
		{
			var handler = this.progressChanged;
			if (handler != null)
				handler(this, new ItemOutputEventArgs(this.owner, progress));
		}

		public string Filename
		{
			get
			{
				return this.filename;
			}
		}

		/// <summary>
		/// A finished file answers from its length; otherwise only the part at offset 0 counts,
		/// since only it holds the leading bytes.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public bool CanGetBytes(int count)
		{
			if (!this.filename.EndsWith(".md") && File.Exists(this.filename))
				return new FileInfo(this.filename).Length >= count;
			return this.parts.Any(x => x.Offset == 0L && x.Progress >= count);
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		public byte[] GetBytes(int count)
		{
			if (!this.filename.EndsWith(".md") && File.Exists(this.filename))
			{
				using (FileStream file = File.OpenRead(this.filename))
				{
					byte[] data = new byte[count];
					file.Read(data, 0, count);
					return data;
				}
			}
			else
			{
				var part = this.parts.FirstOrDefault(x => x.Offset == 0L && x.Progress >= count);
				if (part == null)
					return new byte[0];
				return this.writer.GetBytes(part, count);
			}
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public ItemOutputPart[] GetParts()
		{
			return this.parts.ToArray();
		}

		/// <summary>
		/// A null name is stored as empty, and the owner's progress is recomputed and announced
		/// whichever branch runs.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public void SetFilename(string filename)
		{
			this.filename = filename ?? string.Empty;
			if (!string.IsNullOrEmpty(this.filename) && filename.EndsWith(".md"))
			{
				this.parts = this.serializer.Deserialize(this.filename).ToList();

				// Ensures a part at offset 0 exists so that writes at the start have a file to
				// continue.
				if (!this.parts.Any(x => x.Offset == 0L))
					this.parts.Add(new ItemOutputPart(string.Concat(this.filename, ".", this.GetNextPartNumber()), 0L));
			}
			// Any name not ending in ".md" is a finished file, so no part list is kept.
			if (string.IsNullOrEmpty(this.filename) || !filename.EndsWith(".md"))
				this.parts = new List<ItemOutputPart>();
			this.owner.Progress = this.GetProgress();
			this.OnProgressChanged(this.owner.Progress);
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		public bool HasBeginning()
		{
			if (!this.filename.EndsWith(".md") && File.Exists(this.filename))
				return true;
			var parts = this.parts.Where(part => part.Offset == 0L && part.Progress > 0L);
			return parts.Any();
		}
		/// <summary>
		/// True when some part's end reaches exactly size, e.g. a part at 900 with 100 bytes
		/// written for size 1000.
		/// </summary>
		public bool HasEnding(long size)
		{
			if (!this.filename.EndsWith(".md") && File.Exists(this.filename))
				return true;
			var parts = this.parts.Where(part => part.Offset + part.Progress == size);
			return parts.Any();
		}

		/// <summary>
		/// Sums each part's written bytes; with no parts the result is 0.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public long GetProgress()
		{
			if (!this.filename.EndsWith(".md") && File.Exists(this.filename))
				return new FileInfo(this.filename).Length;
			if (this.parts.Count == 0)
				return 0L;
			return this.parts.Sum(x => x.Progress);
		}

		/// <summary>
		/// Deletes only part files with nothing written, and the ".xml" companion only when every
		/// part is empty; the part list itself stays as it is.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public void CleanUp()
		{
			foreach (var part in this.parts)
				if (part.Progress == 0L && File.Exists(part.Filename))
					File.Delete(part.Filename);
			if (this.parts.All(x => x.Progress == 0L) && File.Exists(this.filename + ".xml"))
				File.Delete(this.filename + ".xml");
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		public void Flush()
		{
			this.writer.CleanUp();
		} 
		/// <summary>
		/// Writer state is cleared before the part files are deleted, then progress drops to 0 and
		/// is announced.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public void Reset()
		{
			this.Flush();
			foreach (var part in this.parts)
			{
				part.Progress = 0L;
				if (File.Exists(part.Filename))
					File.Delete(part.Filename);
			}
			this.parts.Clear();
			this.owner.Progress = this.GetProgress();
			this.OnProgressChanged(this.owner.Progress);
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		public void Remove()
		{
			this.Reset();
			if (File.Exists(this.filename + ".xml"))
				File.Delete(this.filename + ".xml");
		}

		/// <summary>
		/// Free ranges are ordered unshared first, then largest count (an open-ended count counts
		/// as largest), then lowest start; the first one is recorded as active and returned.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public ItemOutputRange GetPartToDownload(long? size, ItemOutputMode mode, int weight) 
		{
			IEnumerable<ItemOutputRange> items = (from i in this.GetFreeSpaces(size, weight)
						where i != null
						orderby i.Shared, i.Count ?? long.MaxValue descending, i.Start
						select i);
			// For a known size above 40 MiB with no part yet reaching the end, End mode ignores
			// free space and asks for an open-ended range starting 5 MiB before the end.
			if ((mode == ItemOutputMode.End) && size.HasValue && size.Value > 40 * (1024L * 1024L) && !this.HasEnding(size.Value))
				items = new ItemOutputRange[] { new ItemOutputRange(size.Value - (5 * (1024L * 1024L)), null, false, weight) };

			var item = items.FirstOrDefault();
			if (item == null)
				return null;
			// Beginning mode gives nothing when the best range does not start at byte 0, and
			// nothing is recorded.
			if (mode == ItemOutputMode.Beginning && (item.Start > 0L))
				return null;
			if (item != null)
				this.ranges.Add(item);
			return item;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		public void RemovePart(ItemOutputRange range)
		{
			this.ranges.Remove(range);
		}
		/// <summary>
		/// Yields the gap after each written part (or the part at offset 0) up to the next one,
		/// then the tail after the last part; gaps already taken by an active range are split
		/// through CutRange.
		/// </summary>
		private IEnumerable<ItemOutputRange> GetFreeSpaces(long? size, int weight)
		{
			var parts = this.parts.Where(x => x.Progress > 0L || x.Offset == 0L).OrderBy(x => x.Offset).ToArray();
			for (int i = 0; i < parts.Length - 1; i++)
			{
				var start = parts[i].Offset + parts[i].Progress;
				var length = parts[i + 1].Offset - start;
				// A range collides only when it starts at or before the gap and is open-ended or
				// reaches the gap's end.
				var collisions = this.ranges.Where(x => x.Start <= start && (x.Count == null || ((x.Start + x.Count.Value) >= (start + length)))).ToArray();
				if (length > 0 && collisions.Length == 0)
				{
					yield return new ItemOutputRange(start, length, false, weight);
				}
				if (length > 0 && collisions.Length > 0)
				{
					yield return this.CutRange(start, length, collisions, weight);
				}
			}

			var lastEnd = 0L;
			if (parts.Length > 0)
				lastEnd = (parts[parts.Length - 1].Offset + parts[parts.Length - 1].Progress);
			// Any active range starting at or before the tail start blocks the tail, so the tail
			// can only be shared.
			var lastCollisions = this.ranges.Where(x => x.Start <= lastEnd).ToArray();
			if (lastCollisions.Length == 0 && (!size.HasValue || (size.Value - lastEnd) > 0))
			{
				// With an unknown size the tail is open-ended.
				yield return new ItemOutputRange(lastEnd, !size.HasValue ? null : new long?(size.Value - lastEnd), false, weight);
			}
			if (lastCollisions.Length > 0 && size.HasValue && (size.Value - lastEnd) > 0)
			{
				yield return this.CutRange(lastEnd, size.Value - lastEnd, lastCollisions, weight);
			}
		}
		/// <summary>
		/// Splits a taken gap between the new requester and the busiest holder, giving the
		/// requester the trailing share in proportion to its weight.
		/// </summary>
		private ItemOutputRange CutRange(long start, long length, ItemOutputRange[] collisions, int weight)
		{
			// Stretches length to the offset of the part that follows a written part starting at
			// or before start.
			foreach (var part in this.parts.Where(x => x.Progress > 0L))
			{
				var offset = part.Offset;
				var spaceAfterPart = this.GetMaximumSize(part);
				if (spaceAfterPart != null && offset <= start)
				{
					if ((offset + part.Progress + spaceAfterPart) >= start)
					{
						length = (offset + part.Progress + spaceAfterPart.Value) - start;
					}
				}
			}

			// An active range starting strictly inside the gap makes the split give null.
			foreach (var range in this.ranges)
				if (range.Start > start && (range.Start < (start + length)))
					return null;

			var maxWeight = collisions.Max(x => x.Weight);
			// Example: length 1000, weight 1, heaviest collision weight 3 gives 1000/4 = 250 bytes
			// starting at start + 750.
			var rangeCount = (weight * length) / (maxWeight + weight);
			var rangeStart = (start + length) - rangeCount;
			return new ItemOutputRange(rangeStart, rangeCount, true, weight);
		}

		/// <summary>
		/// Appends data to the part that ends at offset (or a new part there), never past the next
		/// part's offset, then saves the part list and reports progress.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public ItemOutputStatus SetData(long offset, byte[] data, int count)
		{
			ItemOutputPart part = this.GetPartToAttach(offset);
			var maximum = this.GetMaximumSize(part);
			// Example: next part 100 bytes away and count 150 gives limit 100, and the call
			// returns Stop.
			var limit = maximum.HasValue ? Math.Min(count, maximum.Value) : count;
			try
			{
				this.writer.Write(part, offset - part.Offset, data, (int)limit);
			}
			catch
			{
				// After a failed write, the part's progress is reset to the length actually on
				// disk before the exception goes on.
				this.writer.CleanUp();
				part.Progress = new FileInfo(part.Filename).Length;
				throw;
			}
			this.serializer.Serialize(this.filename, this.parts.ToArray());
			this.owner.Progress = this.GetProgress();
			this.OnProgressChanged(this.owner.Progress);
			// Continue when no part follows or the gap to it is not yet filled; Stop once the data
			// reached the next part.
			if (maximum == null || maximum > limit)
				return ItemOutputStatus.Continue;
			return ItemOutputStatus.Stop;
		}
		
		/// <summary>
		/// A finished file counts as complete whatever size is passed; an empty filename never
		/// does.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public bool IsCompleted(long size)
		{
			if (string.IsNullOrEmpty(this.filename))
				return false;
			if (!this.filename.EndsWith(".md"))
				return true;
			return (this.GetProgress() == size);
		}
		/// <summary>
		/// A directory path gets a file name from GetDefaultOutput; File.Copy fails if the target
		/// already exists.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public void SaveAs(string path)
		{
			if (Directory.Exists(path))
				path = this.GetDefaultOutput(path, this.owner);
			if (!this.filename.EndsWith(".md"))
				File.Copy(this.filename, path);
			else
			{
				// Keeps only parts whose end meets another part's offset, plus the part with the
				// highest offset, joined in offset order.
				var parts = this.parts.Where(part => this.parts.Exists(x => x.Offset == (part.Offset + part.Progress)) || part.Offset == this.parts.Max(x => x.Offset)).OrderBy(part => part.Offset).Select(part => part.Filename);
				this.writer.SaveAs(path, parts.ToArray());
			}
		}
		/// <summary>
		/// Joins every part into the target, then drops the ".xml" companion, the part files and
		/// the part list.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public void CompleteAs(string path)
		{
			if (!this.filename.EndsWith(".md"))
				return;
			if (Directory.Exists(path))
				path = this.GetDefaultOutput(path, this.owner);
			var parts = this.parts.OrderBy(part => part.Offset).Select(part => part.Filename);
			this.writer.SaveAs(path, parts.ToArray());
			File.Delete(this.filename + ".xml");
			// The filename is switched before Remove so its ".xml" delete targets the new path
			// while Reset still sees the old parts to delete; afterwards the item reads as a
			// finished file.
			this.filename = path;
			this.Remove();
		}
		/// <summary>
		/// Moves the ".xml" companion and existing part files into directory path under the same
		/// names; originals are deleted only after every copy has succeeded.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public void RelocateTo(string path)
		{
			if (!this.filename.EndsWith(".md"))
				return;
			this.writer.CleanUp();

			var oldparts = new List<string>();
			File.Copy(this.filename + ".xml", Path.Combine(path, Path.GetFileName(this.filename) + ".xml"));
			foreach (var it in this.parts)
				if (File.Exists(it.Filename))
					File.Copy(it.Filename, Path.Combine(path, Path.GetFileName(it.Filename)));

			oldparts.Add(this.filename + ".xml");
			this.filename = Path.Combine(path, Path.GetFileName(this.filename));
			foreach (var it in this.parts)
			{
				oldparts.Add(it.Filename);
				it.Filename = Path.Combine(path, Path.GetFileName(it.Filename));
			}
			foreach (var it in oldparts)
				File.Delete(it);
		}
		
		private ItemOutputPart GetPartToAttach(long offset)
		{
			// Picks the last part starting at or before offset. Data continues that part only when
			// it ends exactly at offset.
			var result = this.parts.OrderBy(x => x.Offset).TakeWhile(x => x.Offset <= offset).LastOrDefault();
			if (result != null && (result.Offset + result.Progress) == offset)
				return result;
			if (result == null || (result.Offset + result.Progress) < offset)
			{
				var partno = this.GetNextPartNumber();
				var part = new ItemOutputPart(this.filename + "." + partno, offset);
				this.parts.Add(part);
				return part;
			}
			// Reached when offset falls inside bytes a part already holds.
			throw new NotSupportedException();
		}
		/// <summary>
		/// Picks the lowest number from 1 to 99 that no part file uses yet; past 99 it throws.
		/// </summary>
		private int GetNextPartNumber()
		{
			for (int i = 1; i < 100; i++)
				if (!this.parts.Any(x => x.Filename == this.Filename + "." + i))
					return i;
			throw new NotSupportedException();
		}
		/// <summary>
		/// Bytes left between the end of part and the next part's offset; null when no part
		/// follows.
		/// </summary>
		private long? GetMaximumSize(ItemOutputPart part)
		{
			var maximum = this.parts.OrderBy(x => x.Offset).SkipWhile(x => x.Offset <= part.Offset).FirstOrDefault();
			if (maximum == null)
				return null;
			return maximum.Offset - part.Offset - part.Progress;
		}
		/// <summary>
		/// A part is complete when the gap after it is filled; the last part never counts.
		/// </summary>
		private bool IsCompleted(ItemOutputPart part)
		{
			var maximum = this.GetMaximumSize(part);
			if (maximum != null)
				return maximum == part.Progress;
			return false;
		}

		/// <summary>
		/// Builds the target from item.Location (or path), the item's folder and name with each
		/// invalid file-name character replaced by "_", so "a?b" becomes "a_b".
		/// </summary>
		private string GetDefaultOutput(string path, DownloadItem item)
		{
			var i = 1;
			var orgPath = String.IsNullOrEmpty(item.Location) ? path : item.Location;
			var newPath = orgPath;
			if (!string.IsNullOrEmpty(item.Folder))
				newPath = orgPath = Path.Combine(orgPath, String.Join("_", item.Folder.Split(Path.GetInvalidFileNameChars())));
			newPath = orgPath = Path.Combine(orgPath, String.Join("_", item.Name.Split(Path.GetInvalidFileNameChars())));
			// Paths of 256 characters or more are cut to 255.
			if (newPath.Length >= 256)
				newPath = newPath.Substring(0, 255);
			// Existing files are skipped by appending ".1", ".2" and so on to the uncut path.
			while (File.Exists(newPath))
				newPath = orgPath + "." + (i++);
			return newPath;
		}
	}
	/// <summary>
	/// Event data carrying the ItemResource that raised the event.
	/// </summary>
	internal sealed class ItemResourceEventArgs : EventArgs {
		private readonly ItemResource source;

		public ItemResourceEventArgs(ItemResource source) {
			this.source = source;
		}

		public ItemResource Source {
			get { return source; }
		}
	}
}
