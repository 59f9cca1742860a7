/*
 * A palette list entry that paints its swatch image with the color code held in the inherited
 * value.
 */
using UnityEngine;
using UnityEngine.UI;

public class ColorItem : ListItem {
    public Image imageColor;

    // override ======================================

    protected override void Ready() {
        base.Ready();

        var color = Color.clear;
        // A code that fails to parse is only logged, not thrown.
        if( !ColorUtility.TryParseHtmlString(value,out color) ) {
            Debug.LogError("カラーコードがパースできません: " + value);
        }
        imageColor.color = color;
    }
}
