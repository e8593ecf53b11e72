namespace game
{
	//This interface is used for registering message targets. Implement it
	// when adding messages to be dispatched to clients.
	public interface IMessageDispatcher
	{
		//Methods
		T AddMessage<T>() where T : Message, new();
	}
}
