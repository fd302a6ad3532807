// Stand-in for Unity's immediate-mode GUI (GUI, GUILayout): nothing is drawn. Each frame's OnGUI leaves
// what it laid out in GUILayout.drawn (labels and buttons, in order); a host presses a button by its text
// with GUILayout.Press, and that button returns true in the next OnGUI pass.
using System.Collections.Generic;

namespace UnityEngine
{
	public class GUIStyle
	{
		public int fontSize;
	}

	public class GUISkin
	{
		public GUIStyle label = new GUIStyle();
		public GUIStyle button = new GUIStyle();
	}

	public static class GUI
	{
		public static GUISkin skin = new GUISkin();
	}

	public sealed class GUILayoutOption
	{
		internal GUILayoutOption() { }
	}

	public static class GUILayout
	{
		static List<string> s_Drawing = new List<string>();
		static readonly HashSet<string> s_Pressed = new HashSet<string>();

		/// <summary>What the last frame's OnGUI passes laid out: "Label: text" and "Button: text".</summary>
		public static List<string> drawn { get; private set; } = new List<string>();

		/// <summary>Host: the player presses the button with this text in the next frame.</summary>
		public static void Press(string buttonText) { s_Pressed.Add(buttonText); }

		internal static void EndFrame()
		{
			drawn = s_Drawing;
			s_Drawing = new List<string>();
			s_Pressed.Clear();
		}

		public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
		public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }

		public static void BeginVertical(params GUILayoutOption[] options) { }
		public static void EndVertical() { }
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
		public static void EndScrollView() { }
		public static void Space(float pixels) { }

		public static void Label(string text, params GUILayoutOption[] options) { s_Drawing.Add("Label: " + text); }

		public static bool Button(string text, params GUILayoutOption[] options)
		{
			s_Drawing.Add("Button: " + text);
			return s_Pressed.Contains(text);
		}
	}
}
