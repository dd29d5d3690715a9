// Stand-in for Utage (the visual-novel engine): selections (AdvSelectionManager, AdvUguiSelection) and
// AdvSelectionTimeLimit with the project's TimeLeft. Only what src/ calls.
using UnityEngine;

namespace Utage
{
	// No scenario is read, so no choices are shown: Clear has nothing to drop.
	public class AdvSelectionManager : MonoBehaviour
	{
		public void Clear() { }
	}

	public class AdvUguiSelection : MonoBehaviour { }

	// Counts down while enabled; TimeLeft is the share of the time limit still left, from 1 to 0.
	public class AdvSelectionTimeLimit : MonoBehaviour
	{
		public float limitTime = 10f;
		float time;

		public float TimeLeft { get { return limitTime <= 0 ? 0f : Mathf.Clamp01(1f - time / limitTime); } }

		void OnEnable() { time = 0; }

		void Update() { time += Time.deltaTime; }
	}
}
