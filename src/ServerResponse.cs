// A reply from the game server: its status and its data (the reply's message_data, or a message).
public class ServerResponse
{
	public eResponseStatus m_status;
	public object m_data;
}
