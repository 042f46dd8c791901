/*
 * An abstract base for items with a fixed Guid, a mutable index and name, and a Type that each
 * subclass supplies. Index and Name carry NotifyChanged attributes that name their events.
 */
using System;
using MDownloader.Aspects;

namespace Html.Downloader.Engine
{
	internal abstract class Item
	{
		private readonly Guid id;
		private int index;
		private string name;


		protected Item(Guid id, string name)
		{
			this.id = id;
			this.name = name;
		}



		public event EventHandler IndexChanged;
		public event EventHandler NameChanged;


		public abstract ItemType Type { get; }

		public Guid Id
		{
			get { return id; }
		}

		[NotifyChanged("IndexChanged")]
		public int Index
		{
			get { return index; }
			set { index = value; }
		}

		[NotifyChanged("NameChanged")]
		[NotNull]
		public string Name
		{
			get { return name; }
			// A null value becomes empty, so Name is non-null after any set.
			set { name = value ?? string.Empty; }
		}
	}
}
