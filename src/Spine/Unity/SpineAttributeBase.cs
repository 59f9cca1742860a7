using System;
using UnityEngine;

namespace Spine.Unity {

	/// <summary>A Unity PropertyAttribute for drawing Spine property field dropdowns.</summary>
	[AttributeUsage(AttributeTargets.Field)]
	public abstract class SpineAttributeBase : PropertyAttribute {
		/// <summary>
		/// Both filters default to empty strings rather than null.
		/// </summary>
		public string dataField = string.Empty, startsWith = string.Empty;
		public bool includeNone = true;
	}
}
