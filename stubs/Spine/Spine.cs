// Stand-in for the Spine runtime (not Spine): a skeleton made by the host from bone and slot names,
// with no art. An attachment is only a name.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Spine {
	public class Skeleton {
		readonly List<Bone> bones;

		/// <summary>
		/// The Spine runtime builds a skeleton from SkeletonData; this stub takes only bone and
		/// slot names.
		/// </summary>
		public Skeleton (IEnumerable<string> boneNames, IEnumerable<string> slotNames) {
			bones = boneNames.Select(n => new Bone { Name = n }).ToList();
			Slots = slotNames.Select(n => new Slot { Data = new SlotData { Name = n } }).ToList();
		}

		public List<Slot> Slots { get; private set; }

		public Bone FindBone (string boneName) {
			return bones.FirstOrDefault(b => b.Name == boneName);
		}

		public Slot FindSlot (string slotName) {
			return Slots.FirstOrDefault(s => s.Data.Name == slotName);
		}

		// A null attachment name clears the slot.
		public void SetAttachment (string slotName, string attachmentName) {
			var slot = FindSlot(slotName);
			if (slot == null) throw new ArgumentException("Slot not found: " + slotName, "slotName");
			// Any name becomes an attachment here; the Spine runtime looks it up in the skin and
			// throws when it is missing.
			slot.Attachment = attachmentName == null ? null : new Attachment { Name = attachmentName };
		}
	}

	public class Bone {
		public string Name { get; internal set; }
		public float Rotation { get; set; }
	}

	public class SlotData {
		public string Name { get; internal set; }
	}

	public class Slot {
		public SlotData Data { get; internal set; }
		public float R = 1, G = 1, B = 1, A = 1;
		public Attachment Attachment { get; set; }
	}

	public class Attachment {
		public string Name { get; internal set; }
	}

	public class Skin {
	}

	public class RegionAttachment {
	}

	public class MeshAttachment {
	}

	public class BoundingBoxAttachment {
	}

	public class PathAttachment {
	}

	public class PointAttachment {
	}

	public class ClippingAttachment {
	}
}

namespace Spine.Unity {
	public class SkeletonAnimator : MonoBehaviour {
		public Skeleton Skeleton { get; set; }
	}

	public class SkeletonUtility : MonoBehaviour {
		readonly List<SkeletonUtilityConstraint> constraints = new List<SkeletonUtilityConstraint>();

		public void RegisterConstraint (SkeletonUtilityConstraint constraint) {
			constraints.Add(constraint);
		}

		public void UnregisterConstraint (SkeletonUtilityConstraint constraint) {
			constraints.Remove(constraint);
		}
	}

	public class SkeletonUtilityBone : MonoBehaviour {
	}
}
