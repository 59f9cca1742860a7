/*
 * Maps a character design onto the skeleton: SlotAttachment ties a part field to the slots that
 * show it and an attachment name pattern, SlotColor ties a colour field to a colour group, and
 * FallbackColorGroup names the group seen through a colour that is not opaque. The attributes are
 * read by reflection, and MainScene.SlotNames builds the skeleton's slot list from them. Design
 * keeps part numbers and colours as strings, colours as "#RRGGBB" or "#RRGGBBAA", plus two flags
 * and the hat angle.
 */
using System;

/// <summary>
/// Names the skeleton slot that shows a part field, and its attachment name; "{0}" stands for the
/// field's value.
/// </summary>
[AttributeUsage(AttributeTargets.Field,AllowMultiple = true)]
public sealed class SlotAttachmentAttribute : Attribute {
    /// <summary>
    /// With format "ear_{0}" and ear = "2", slot ear_L shows attachment "ear_2".
    /// </summary>
    public SlotAttachmentAttribute(string slotName,string attachmentNameFormat) {
        SlotName = slotName;
        AttachmentNameFormat = attachmentNameFormat;
    }

    public string SlotName { get; private set; }
    public string AttachmentNameFormat { get; private set; }
}

/// <summary>
/// Names a colour group that a colour field paints: the slots whose name is the group, up to the
/// first '_'.
/// </summary>
[AttributeUsage(AttributeTargets.Field,AllowMultiple = true)]
public sealed class SlotColorAttribute : Attribute {
    /// <summary>
    /// Example: slot "ear2_L" belongs to group "ear2", not "ear", since only the text before the
    /// first '_' counts.
    /// </summary>
    public SlotColorAttribute(string colorGroup) {
        ColorGroup = colorGroup;
    }

    public string ColorGroup { get; private set; }
}

/// <summary>
/// The colour group whose colour shows through where this colour is not opaque.
/// </summary>
[AttributeUsage(AttributeTargets.Field,AllowMultiple = false)]
public sealed class FallbackColorGroupAttribute : Attribute {
    /// <summary>
    /// AllowMultiple is false, so a field names at most one fallback group.
    /// </summary>
    public FallbackColorGroupAttribute(string colorGroup) {
        ColorGroup = colorGroup;
    }

    public string ColorGroup { get; private set; }
}

/// <summary>
/// One character design; the initial values are the default design. Each field mirrors the
/// UI_Main control of the same name.
/// </summary>
[Serializable]
public class Design {
    // パーツ ======================================

    [SlotAttachment("ear_L","ear_{0}")]
    [SlotAttachment("ear_R","ear_{0}")]
    [SlotAttachment("ear2_L","ear2_{0}")]
    [SlotAttachment("ear2_R","ear2_{0}")]
    public string ear = "1";
    [SlotAttachment("hat","hat_{0}")]
    [SlotAttachment("hatMetal","hatMetal_{0}")]
    public string hat = "1";
    /// <summary>
    /// Slot hair_F is in colour group "hair", painted by cHair, though its attachments are named
    /// "hairF_".
    /// </summary>
    [SlotAttachment("hair_F","hairF_{0}")]
    public string hairF = "1";
    [SlotAttachment("hair_B","hairB_{0}")]
    public string hairB = "1";
    /// <summary>
    /// Slot eye2L_L is in colour group "eye2L", painted by cEye2L, while eye2_R is in "eye2",
    /// painted by cEye2.
    /// </summary>
    [SlotAttachment("eye_L","eye_{0}")]
    [SlotAttachment("eye_R","eye_{0}")]
    [SlotAttachment("eye2L_L","eye2_{0}")]
    [SlotAttachment("eye2_R","eye2_{0}")]
    public string eye = "1";
    /// <summary>
    /// Slot glassFrame is also its own colour group, painted by cGlassFrame.
    /// </summary>
    [SlotAttachment("glassFrame","glass_{0}")]
    public string glass = "1";
    [SlotAttachment("headMark","headMark_{0}")]
    public string headMark = "1";
    [SlotAttachment("mouth","mouth_{0}")]
    public string mouth = "1";
    [SlotAttachment("collarBelt","collar_{0}")]
    [SlotAttachment("collarMetal","collarMetal_{0}")]
    public string collar = "1";
    [SlotAttachment("tail","tail_{0}")]
    [SlotAttachment("tail2","tail2_{0}")]
    [SlotAttachment("tailStripe","tailStripe_{0}")]
    public string tail = "1";

    /// <summary>
    /// These flags name no slot; SlotNames appends the "hige" slot by hand.
    /// </summary>
    public bool eyeFront;
    public bool hige;

    // 色 ======================================

    [SlotColor("ear")]
    public string cEar = "#C08040";
    /// <summary>
    /// "#00000000" has alpha 0, so the colour of group "ear" shows through on the ear2 slots.
    /// </summary>
    [SlotColor("ear2"), FallbackColorGroup("ear")]
    public string cEar2 = "#00000000";
    [SlotColor("hat")]
    public string cHat = "#303030";
    [SlotColor("hatMetal")]
    public string cHatMetal = "#F0D0B0";
    [SlotColor("hair")]
    public string cHair = "#604020";
    [SlotColor("eye")]
    public string cEye = "#FFFFFF";
    [SlotColor("eye2")]
    public string cEye2 = "#6080E0";
    [SlotColor("eye2L"), FallbackColorGroup("eye2")]
    public string cEye2L = "#00000000";
    [SlotColor("glassFrame")]
    public string cGlassFrame = "#303030";
    [SlotColor("head")]
    public string cHead = "#C08040";
    [SlotColor("head2"), FallbackColorGroup("head")]
    public string cHead2 = "#F0D0B0";
    [SlotColor("headMark")]
    public string cHeadMark = "#604020";
    [SlotColor("cheek")]
    public string cCheek = "#E06060";
    [SlotColor("body")]
    public string cBody = "#C08040";
    [SlotColor("body2"), FallbackColorGroup("body")]
    public string cBody2 = "#F0D0B0";
    [SlotColor("hand"), FallbackColorGroup("body")]
    public string cHand = "#00000000";
    [SlotColor("foot"), FallbackColorGroup("body")]
    public string cFoot = "#00000000";
    /// <summary>
    /// Paws fall back to "hand", and hand in turn falls back to "body".
    /// </summary>
    [SlotColor("paw"), FallbackColorGroup("hand")]
    public string cPaw = "#F0D0B0";
    [SlotColor("tail"), FallbackColorGroup("body")]
    public string cTail = "#00000000";
    [SlotColor("tail2"), FallbackColorGroup("tail")]
    public string cTail2 = "#F0D0B0";
    [SlotColor("tailStripe"), FallbackColorGroup("tail")]
    public string cTailStripe = "#604020";
    [SlotColor("collarBelt")]
    public string cCollarBelt = "#E06060";
    [SlotColor("collarMetal")]
    public string cCollarMetal = "#F0D0B0";
    /// <summary>
    /// Has no SlotColor attribute, so SlotNames makes no slot for it.
    /// </summary>
    public string cBack = "#FFFFFF";

    /// <summary>
    /// Set through the "hatAngle" slider set in MainScene's design panel.
    /// </summary>
    public float hatAngle;
}
