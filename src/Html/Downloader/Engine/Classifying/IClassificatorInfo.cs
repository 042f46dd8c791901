/*
 * The identity and display name of a classificator, without its classifying behaviour.
 */
using System;

namespace Html.Downloader.Engine.Classifying
{
	public interface IClassificatorInfo
	{
		Guid Id { get; }
		string Name { get; }
	}
}
