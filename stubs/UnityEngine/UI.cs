// Stand-in for Unity's UI (UnityEngine.UI, UnityEngine.Events): Text, Image, Button, InputField keep what
// the game sets; a button's onClick and an input field's change events call their listeners when the host
// (a test) presses the button or types.
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public class UnityEvent
	{
		readonly List<UnityAction> m_Listeners = new List<UnityAction>();
		public void AddListener(UnityAction call) { m_Listeners.Add(call); }
		public void RemoveListener(UnityAction call) { m_Listeners.Remove(call); }
		public void RemoveAllListeners() { m_Listeners.Clear(); }
		public void Invoke() { foreach (UnityAction a in m_Listeners.ToArray()) a(); }
	}

	public class UnityEvent<T0>
	{
		readonly List<UnityAction<T0>> m_Listeners = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> call) { m_Listeners.Add(call); }
		public void RemoveListener(UnityAction<T0> call) { m_Listeners.Remove(call); }
		public void RemoveAllListeners() { m_Listeners.Clear(); }
		public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in m_Listeners.ToArray()) a(arg0); }
	}
}

namespace UnityEngine.UI
{
	using UnityEngine.Events;

	public class Graphic : Behaviour
	{
		public Color color = Color.white;
	}

	public class Text : Graphic
	{
		public string text = "";
		public int fontSize = 14;
	}

	public class Image : Graphic
	{
		public Sprite sprite;
		public float fillAmount = 1f;
	}

	public class Selectable : Behaviour
	{
		public bool interactable = true;
		public bool IsInteractable() { return interactable && enabled; }
		public Image image { get { return GetComponent<Image>(); } set { } }
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent { }

		public ButtonClickedEvent onClick = new ButtonClickedEvent();

		/// <summary>Host: the player taps the button (nothing happens unless it is active and interactable).</summary>
		public void Press()
		{
			if (IsInteractable() && gameObject.activeInHierarchy) onClick.Invoke();
		}
	}

	public class InputField : Selectable
	{
		public class OnChangeEvent : UnityEvent<string> { }

		string m_Text = "";
		public OnChangeEvent onValueChange = new OnChangeEvent();
		public OnChangeEvent onValueChanged { get { return onValueChange; } }

		public string text
		{
			get { return m_Text; }
			set
			{
				if (m_Text == (value ?? "")) return;
				m_Text = value ?? "";
				onValueChange.Invoke(m_Text);
			}
		}
	}
}
