namespace game
{
	/// <summary>
	/// Two values kept together; public fields and a parameterless constructor so it round-trips
	/// through the savegame's XML.
	/// </summary>
	public class Pair<T1, T2>
	{
		public T1 first;
		public T2 second;

		public Pair()
		{
		}

		public Pair(T1 first, T2 second)
		{
			this.first = first;
			this.second = second;
		}
	}

} // namespace game
