namespace game
{
	// Doesn't handle the OS provider, but create a simple wrapper around for a single place define
	public class Achievement
	{
		/// <summary>
		/// Both values are fixed at construction. Null is not checked.
		/// </summary>
		public string name { get; private set; } // will be displayed
		public string id { get; private set; } // will be submitted, ID Apple and OS provider
		
		public Achievement(string name, string id) 
		{
			this.name = name;
			this.id = id;
		}
	}
}
