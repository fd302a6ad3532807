// Stand-in for the Apsalar analytics SDK: events are kept in memory, in the order sent, and go nowhere else.
using System.Collections.Generic;
using UnityEngine;

public static class Apsalar
{
	public class SentEvent
	{
		public string Name;
		public Dictionary<string, object> Args;
	}

	/// <summary>Every event the game sent since the last reset, in order.</summary>
	public static readonly List<SentEvent> Events = new List<SentEvent>();

	static Apsalar()
	{
		EngineHost.Resetting += () => Events.Clear();
	}

	public static void SendEvent(Dictionary<string, object> args, string eventName)
	{
		Events.Add(new SentEvent { Name = eventName, Args = args == null ? null : new Dictionary<string, object>(args) });
	}
}
