// Stand-in for UnityEngine.UI (the engine's UI package): Selectable, Button, Toggle, ToggleGroup, Slider,
// InputField, Dropdown. Only what src/ calls. They keep their state and raise their events; a click is
// a call to OnPointerClick (or onClick.Invoke()) since no pointer is read.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Selectable : UIBehaviour
	{
		public bool interactable { get; set; } = true;

		Graphic m_TargetGraphic;
		public Graphic targetGraphic
		{
			get { return m_TargetGraphic != null ? m_TargetGraphic : GetComponent<Graphic>(); }
			set { m_TargetGraphic = value; }
		}

		public Image image
		{
			get { return targetGraphic as Image; }
			set { targetGraphic = value; }
		}

		// Interactable unless it, or a CanvasGroup above it, says otherwise.
		public virtual bool IsInteractable()
		{
			if (!interactable)
				return false;
			for (Transform t = transform; t != null; t = t.parent)
			{
				CanvasGroup group = t.GetComponent<CanvasGroup>();
				if (group != null && group.enabled)
				{
					if (!group.interactable)
						return false;
					if (group.ignoreParentGroups)
						break;
				}
			}
			return true;
		}

		protected bool AcceptsClick(PointerEventData eventData)
		{
			// A null eventData is accepted here and counts as a left click. In Unity,
			// Button.OnPointerClick reads eventData.button first, so null throws.
			if (eventData != null && eventData.button != PointerEventData.InputButton.Left)
				return false;
			return IsActive() && IsInteractable();
		}
	}

	public class Button : Selectable, IPointerClickHandler
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent { }

		ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
		public ButtonClickedEvent onClick
		{
			get { return m_OnClick; }
			set { m_OnClick = value; }
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (AcceptsClick(eventData))
				onClick.Invoke();
		}
	}

	public class Toggle : Selectable, IPointerClickHandler
	{
		[Serializable]
		public class ToggleEvent : UnityEvent<bool> { }

		public ToggleEvent onValueChanged = new ToggleEvent();

		bool m_IsOn;
		public bool isOn
		{
			get { return m_IsOn; }
			set
			{
				// Setting isOn to false always takes effect here, even for the only toggle on in a
				// group without allowSwitchOff. In Unity, an active group without allowSwitchOff
				// keeps that toggle on; this stub guards that case only in OnPointerClick.
				if (m_IsOn == value)
					return;
				m_IsOn = value;
				if (value && m_Group != null)
					m_Group.TurnOthersOff(this);
				onValueChanged.Invoke(value);
			}
		}

		ToggleGroup m_Group;
		public ToggleGroup group
		{
			get { return m_Group; }
			set
			{
				if (m_Group != null)
					m_Group.Unregister(this);
				m_Group = value;
				if (m_Group != null)
				{
					m_Group.Register(this);
					if (m_IsOn)
						m_Group.TurnOthersOff(this);
				}
			}
		}

		protected virtual void OnEnable()
		{
			if (m_Group != null)
				m_Group.Register(this);
		}

		protected virtual void OnDisable()
		{
			if (m_Group != null)
				m_Group.Unregister(this);
		}

		// A click flips isOn, except that the one toggle on in a group without allowSwitchOff stays on.
		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (!AcceptsClick(eventData))
				return;
			if (isOn && m_Group != null && !m_Group.allowSwitchOff)
				return;
			isOn = !isOn;
		}
	}

	public class ToggleGroup : UIBehaviour
	{
		public bool allowSwitchOff { get; set; }

		readonly List<Toggle> m_Toggles = new List<Toggle>();

		internal void Register(Toggle toggle)
		{
			if (!m_Toggles.Contains(toggle))
				m_Toggles.Add(toggle);
		}

		internal void Unregister(Toggle toggle)
		{
			m_Toggles.Remove(toggle);
		}

		internal void TurnOthersOff(Toggle on)
		{
			foreach (Toggle t in m_Toggles.ToArray())
			{
				if (t != on)
					t.isOn = false;
			}
		}

	}

	public class Slider : Selectable
	{
		[Serializable]
		public class SliderEvent : UnityEvent<float> { }

		public SliderEvent onValueChanged = new SliderEvent();

		float m_MinValue = 0f;
		float m_MaxValue = 1f;
		bool m_WholeNumbers;
		float m_Value;

		public float minValue { get { return m_MinValue; } set { m_MinValue = value; this.value = m_Value; } }
		public float maxValue { get { return m_MaxValue; } set { m_MaxValue = value; this.value = m_Value; } }
		public bool wholeNumbers { get { return m_WholeNumbers; } set { m_WholeNumbers = value; this.value = m_Value; } }

		// Clamped to [minValue, maxValue] (rounded with wholeNumbers); onValueChanged when it changes.
		public float value
		{
			get { return m_Value; }
			set
			{
				float v = Mathf.Clamp(value, m_MinValue, m_MaxValue);
				if (m_WholeNumbers)
					v = Mathf.Round(v);
				if (v == m_Value)
					return;
				m_Value = v;
				onValueChanged.Invoke(v);
			}
		}
	}

	public class InputField : Selectable
	{
		[Serializable]
		public class OnChangeEvent : UnityEvent<string> { }
		[Serializable]
		public class SubmitEvent : UnityEvent<string> { }
		public delegate char OnValidateInput(string text, int charIndex, char addedChar);

		public OnChangeEvent onValueChanged = new OnChangeEvent();
		public SubmitEvent onEndEdit = new SubmitEvent();
		/// <summary>
		/// This stub stores onValidateInput but never calls it, and setting text skips it. In
		/// Unity, the field uses it to filter each typed character.
		/// </summary>
		public OnValidateInput onValidateInput;

		public int characterLimit { get; set; }

		// Setting the text is what typing does to it: cut to characterLimit, onValueChanged when it changes.
		string m_Text = "";
		public string text
		{
			get { return m_Text; }
			set
			{
				string v = value ?? "";
				if (characterLimit > 0 && v.Length > characterLimit)
					v = v.Substring(0, characterLimit);
				if (v == m_Text)
					return;
				m_Text = v;
				onValueChanged.Invoke(v);
			}
		}

		public bool isFocused { get; private set; }

		public void ActivateInputField()
		{
			// isFocused turns true at once here. In Unity, the field activates on its next update,
			// so isFocused is still false straight after this call.
			isFocused = true;
		}

		// Leaving the field ends the edit: onEndEdit with the text.
		public void DeactivateInputField()
		{
			if (!isFocused)
				return;
			isFocused = false;
			onEndEdit.Invoke(m_Text);
		}
	}

	public class Dropdown : Selectable
	{
		[Serializable]
		public class DropdownEvent : UnityEvent<int> { }

		[Serializable]
		public class OptionData
		{
			public string text { get; set; }
			public Sprite image { get; set; }

			public OptionData() { }
			public OptionData(string text) { this.text = text; }
		}

		public DropdownEvent onValueChanged = new DropdownEvent();

		List<OptionData> m_Options = new List<OptionData>();
		public List<OptionData> options
		{
			get { return m_Options; }
			set { m_Options = value ?? new List<OptionData>(); }
		}

		public Text captionText { get; set; }

		int m_Value;
		public int value
		{
			get { return m_Value; }
			set
			{
				int v = Mathf.Clamp(value, 0, Mathf.Max(0, m_Options.Count - 1));
				if (v == m_Value)
					return;
				m_Value = v;
				RefreshShownValue();
				onValueChanged.Invoke(v);
			}
		}

		public void RefreshShownValue()
		{
			if (captionText != null)
				captionText.text = m_Value < m_Options.Count ? m_Options[m_Value].text : "";
		}
	}
}
