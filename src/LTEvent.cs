using UnityEngine;

/// <summary>
/// Plain data holder. data is typed as object, so receivers must cast it to the type they expect.
/// </summary>
public class LTEvent {

	//Event id
	public int id;

	//Additional event data
	public object data;

	//Simple constructor
	public LTEvent(int id, object data) {
		//Store values
		this.id = id;
		this.data = data;
	}
}
