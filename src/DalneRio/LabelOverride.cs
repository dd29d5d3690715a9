/*
 * A Unity property attribute that stores a label string given when constructed.
 */
using UnityEngine;

namespace DalneRio {
	public class LabelOverride : PropertyAttribute {
		public string label;

		public LabelOverride(string label) {
			this.label = label;
		}
	}
}
