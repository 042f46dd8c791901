namespace Draridex.Commons.Extensions.Commands
{
	/// <summary>
	/// Supplies the context handed to commands and builders, e.g. the selected rows of a list.
	/// </summary>
	public interface IDataSelector
	{
		object SelectData();
	}
}
