/*
 * A classificator that carries its identity and name and classifies one target.
 */
namespace Html.Downloader.Engine.Classifying
{
	public interface IClassificator : IClassificatorInfo
	{
		Classification Classify(IClassifiable target);
	}
}
