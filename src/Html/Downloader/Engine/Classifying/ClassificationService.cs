/*
 * Finds classificators by reflection and runs a chosen subset of them against a target. The list
 * built in the constructor is the only state, and Classify matches the requested infos to it by
 * Id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Html.Downloader.Engine.Classifying.Classificators;

namespace Html.Downloader.Engine.Classifying
{
	public sealed class ClassificationService : IClassificationService
	{
		private readonly List<IClassificator> classificators;

		public ClassificationService()
		{
			// Only types in this assembly that carry the attribute themselves and implement
			// IClassificator are created, and each needs a public parameterless constructor.
			var e =
				from classificator in GetType().Assembly.GetTypes()
				where
					classificator.IsDefined(typeof (ClassificatorAttribute), false)
				where
					typeof (IClassificator).IsAssignableFrom(classificator)
				select
					(IClassificator) Activator.CreateInstance(classificator);

			classificators = e.ToList();
		}


		public IClassificatorInfo[] GetClassificators()
		{
			return classificators.OfType<IClassificatorInfo>().ToArray();
		}

		public Classification[] Classify(IClassifiable target, IClassificatorInfo[] classificators)
		{
			// Results follow the order of the requested array. An Id listed twice runs twice,
			// unknown Ids are skipped, and null results are dropped.
			var e =
				from entry in
					from info in classificators
					join classificator in this.classificators
						on info.Id equals classificator.Id
					select
						new {info, classificator}
				let classification = entry.classificator.Classify(target)
				where
					classification != null
				select
					classification;

			return e.ToArray();
		}
	}
}
