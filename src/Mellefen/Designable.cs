using Spine;
using Spine.Unity;
using UnityEngine;

namespace Mellefen {
    /// <summary>
    /// A character whose skeleton shows a design: slot attachments and colours by colour group.
    /// </summary>
    public abstract class Designable : MonoBehaviour {
        protected Skeleton Skeleton {
            get;
            private set;
        }

        // MonoBehaviour ===========================

        protected virtual void Awake() {
            Skeleton = GetComponent<SkeletonAnimator>().Skeleton;
        }

        // The UI only writes the design's fields, so the design is applied again every frame.
        void LateUpdate() {
            ApplyDesign();
        }

        // Designable ===========================

        protected abstract Color? GetColor(string colorGroup);

        protected virtual void ApplyDesign() {
            foreach( var slot in Skeleton.Slots ) {
                // "ear_L" is in the colour group "ear".
                var color = GetColor(slot.Data.Name.Split('_')[0]);
                if( color == null ) continue;

                slot.R = color.Value.r;
                slot.G = color.Value.g;
                slot.B = color.Value.b;
                slot.A = color.Value.a;
            }
        }

        protected void SetSlotAttachment(string slotName,string attachmentName) {
            Skeleton.SetAttachment(slotName,attachmentName == string.Empty ? null : attachmentName);
        }
    }
}
