/*
 * Holds one classificator's result for a target: the classificator, the target, a name, a priority
 * and named entries. Every field is set once in the constructor and only read afterwards.
 */
using System.Linq;

namespace Html.Downloader.Engine.Classifying
{
	public sealed class Classification
	{
		private readonly IClassificatorInfo classificator;
		private readonly IClassifiable target;

		private readonly string name;
		private readonly int priority;
		private readonly ClassificationEntry[] entries;


		public Classification(IClassificator classificator, IClassifiable target, string name, int priority, params ClassificationEntry[] entries)
		{
			this.classificator = classificator;
			this.target = target;

			this.name = name;
			this.priority = priority;
			this.entries = entries;
		}



		public IClassificatorInfo Classificator
		{
			get { return classificator; }
		}

		public IClassifiable Target
		{
			get { return target; }
		}

		public string Name
		{
			get { return name; }
		}

		public int Priority
		{
			get { return priority; }
		}


		/// <summary>
		/// Returns a new array on each call, so changes to the result don't reach the stored
		/// entries.
		/// </summary>
		public ClassificationEntry[] GetEntries()
		{
			return entries.ToArray();
		}
	}
}
