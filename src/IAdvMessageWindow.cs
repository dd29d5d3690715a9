/*
 * Defines the hooks an AdvMessageWindowManager calls on a message window: setup, reset, current
 * and active changes, and text updates.
 */
using UnityEngine;
using Utage;

public interface IAdvMessageWindow
{
	GameObject gameObject { get; }
	void OnInit(AdvMessageWindowManager windowManager);
	void OnReset();
	void OnChangeCurrent(bool isCurrent);
	void OnChangeActive(bool isActive);
	void OnTextChanged(AdvMessageWindow window);
}
