/// <summary>
/// Base of every dispatched message; its type is the key listeners register under.
/// </summary>
public class Message {
	public string type;
	public Message(string type) {
		this.type = type;
	}
}
