/*
 * A Guid-identified object that exposes keywords for classification.
 */
using System;

namespace Html.Downloader.Engine.Classifying
{
	public interface IClassifiable
	{
		Guid Id { get; }
		string[] GetKeywords();
	}
}
