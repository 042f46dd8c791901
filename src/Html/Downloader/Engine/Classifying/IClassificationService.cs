/*
 * Lists the available classificators and classifies a target against a chosen set.
 */
namespace Html.Downloader.Engine.Classifying
{
	public interface IClassificationService
	{
		IClassificatorInfo[] GetClassificators();
		Classification[] Classify(IClassifiable target, IClassificatorInfo[] classificators);
	}
}
