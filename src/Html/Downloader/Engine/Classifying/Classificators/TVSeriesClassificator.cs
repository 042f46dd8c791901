/*
 * Parses TV episode release names out of a target's keywords. Classify runs Match on every keyword
 * and flattens the six-entry results into one Classification with priority 1. It returns that
 * Classification even when nothing matched, with no entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Html.Downloader.Engine.Classifying.Classificators
{
	[Classificator]
	internal sealed class TVSeriesClassificator : IClassificator, IClassificatorInfo
	{
		public Classification Classify(IClassifiable target)
		{
			var e =
				from keyword in target.GetKeywords()
				select
					Match(keyword);

// ReSharper disable ConvertClosureToMethodGroup
			return new Classification(this, target, Name, 1, e.SelectMany(x => x).ToArray());
// ReSharper restore ConvertClosureToMethodGroup
		}


		public Guid Id
		{
			get { return new Guid("{26CE0150-7DA4-4ef2-8224-87E8C2AB053E}"); }
		}

		public string Name
		{
			get { return "TV Series"; }
		}

		private ClassificationEntry[] Match(string keyword)
		{
			// Example: "Show Name S01E02 Pilot HDTV XviD-GRP" gives Name "Show Name", Season "01",
			// Episode "02", Title "Pilot", Quality "HDTV, XviD" and Group "GRP". The greedy name
			// part runs up to the last SxxEyy, and Trim removes spaces but not dots.
			const string regex = "^(?<name>(.)*)S(?<season>[0-9]{2})E(?<episode>[0-9]{2})(?<title>(.)*?)(( |\\.)(?<quality>(HDTV|XviD|WS|PDTV|DSR|PPV|DSRip|DVDRip|BDRip)))*-(?<group>([a-zA-Z0-9])+)$";

			var result = Regex.Match(keyword, regex);
			if (!result.Success)
			{
				return new ClassificationEntry[] {};
			}

			return
				new[]
				{
					new ClassificationEntry("Name", result.Groups["name"].Value.Trim()),
					new ClassificationEntry("Season", result.Groups["season"].Value),
					new ClassificationEntry("Episode", result.Groups["episode"].Value),
					new ClassificationEntry("Title", result.Groups["title"].Value.Trim()),
					GetQuality(result.Groups["quality"].Captures.OfType<Capture>()),
					new ClassificationEntry("Group", result.Groups["group"].Value)
				};
		}

		/// <summary>
		/// Joins every repeated quality capture, in order, with ", ". If there are no captures, the
		/// value is empty.
		/// </summary>
		private ClassificationEntry GetQuality(IEnumerable<Capture> captures)
		{
			var e =
				from capture in captures
				select
					capture.Value.Trim();

			return new ClassificationEntry("Quality", string.Join(", ", e.ToArray()));
		}
	}
}
