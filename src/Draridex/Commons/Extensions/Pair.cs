namespace Draridex.Commons.Extensions
{
	/// <summary>
	/// A key with a value, as public properties so list controls can bind to them by name.
	/// </summary>
	public sealed class Pair<TKey, TValue>
	{
		private readonly TKey key;
		private readonly TValue value;

		public Pair(TKey key, TValue value)
		{
			this.key = key;
			this.value = value;
		}

		public TKey Key
		{
			get { return key; }
		}

		public TValue Value
		{
			get { return value; }
		}
	}
}
