/*
 * A parts list entry that shows its icon, plus the same sprite as a shadow, and hides both when
 * there is no icon.
 */
using UnityEngine;
using UnityEngine.UI;

public class PartsItem : ListItem {
    public Image imageIcon;
    public Image imageIconShadow;

    protected override void Ready() {
        base.Ready();

        imageIcon.enabled = icon != null;
        imageIcon.sprite = icon;

        imageIconShadow.enabled = icon != null;
        imageIconShadow.sprite = icon;
    }
}
