namespace game
{
	//This interface is used for getting the message of the specified type.
	// Implement it when adding messages to be dispatched to clients.
	public interface IMessageProvider
	{
		//Methods
		T GetMessage<T>() where T : Message, new();
	}
}
