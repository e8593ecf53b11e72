namespace game
{
	//This interface is used to standardize the way pooled objects are reset.
	// Classes that implement it can be used by the entity object pool.
	public interface IPoolable
	{
		//Methods
		void ResetToCleanState();
	}
}
