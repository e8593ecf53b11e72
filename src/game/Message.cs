namespace game
{
	/// message base class
	public abstract class Message : IPoolable
	{
		/// <summary>
		/// Only subclasses can be built.
		/// </summary>
		protected Message () { }
		
		/// IPoolable
		public virtual void ResetToCleanState() {}
	}
	
} // namespace game
