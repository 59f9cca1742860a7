/*
 * Drives a Spine skeleton's look from a Design object through reflection over Design's public
 * fields. Awake builds the field list and a map from each SlotColorAttribute color group to its
 * field name, and both must exist before GetColor or ApplyDesign run. Assigning Design stores it
 * and calls ApplyDesign, which sets slot attachments from SlotAttachmentAttribute name formats and
 * then handles a few fields by hand. GetColor turns a field's hex string into a color and blends
 * in a fallback group when that color is translucent.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public class DorvorixDesignable : Mellefen.Designable
{
    #region Inspector
    public Animator animator;
    public Toggle toggleBlinks;
    #endregion Inspector

    #region Private
    private Dictionary<string, string> colorFieldNameDict;
    private MemberInfo[] mis;
    private Design design = new Design();
    #endregion Private

    #region Publics
    /// <summary>
    /// Only assignment reapplies the design; changing fields on the returned object has no visible
    /// effect until it is assigned again.
    /// </summary>
    public Design Design
    {
        get { return design; }
        set
        {
            design = value;
            ApplyDesign();
        }
    }
    #endregion Publics

    #region MonoBehaviour
    protected override void Awake()
    {
        base.Awake();

        colorFieldNameDict = new Dictionary<string, string>();

        // Colorアトリビュートを持つフィールドの名前を辞書に登録
        mis = typeof(Design).GetFields();
        foreach (var mi in mis)
        {
            var atts = (SlotColorAttribute[])Attribute.GetCustomAttributes(mi, typeof(SlotColorAttribute));
            if (atts == null) continue;

            foreach (var att in atts)
            {
                // A color group may be declared on only one field, since Dictionary.Add throws on
                // a repeated key.
                colorFieldNameDict.Add(att.ColorGroup, mi.Name);
            }
        }
    }
    #endregion MonoBehaviour

    #region Designable
    protected override Color? GetColor(string colorGroup)
    {
        if (!colorFieldNameDict.ContainsKey(colorGroup)) return null;

        // デザインデータから色を16進数文字列として取得
        var fn = colorFieldNameDict[colorGroup];
        var fi = typeof(Design).GetField(fn);
        var str = (string)fi.GetValue(design);

        // 色を16進数文字列から変換
        var color = Color.clear;
        // An unparsable string yields null, so the caller gets no color for that group.
        if (ColorUtility.TryParseHtmlString(str, out color))
        {
            // 不透明でない場合はフォールバック色でブレンド
            if (color.a != 1f)
            {
                var fga = (FallbackColorGroupAttribute)Attribute.GetCustomAttribute(fi, typeof(FallbackColorGroupAttribute));
                if (fga != null)
                {
                    // The fallback group is resolved the same way, so fallback chains recurse and
                    // may themselves blend before this one does.
                    var fbColor = GetColor(fga.ColorGroup);
                    return BlendColor(fbColor, color);
                }
            }

            return color;
        }

        return null;
    }

    private Color BlendColor(Color? baseColor, Color color)
    {
        if (baseColor == null)
        {
            color.a = 1f;
            return color;
        }

        // Alpha-over mix: a white base under red at alpha 0.5 gives (1, 0.5, 0.5), and the alpha
        // is then forced to 1.
        var c = baseColor.Value * (1f - color.a) + color * color.a;
        c.a = 1f;
        return c;
    }

    protected override void ApplyDesign()
    {
        base.ApplyDesign();

        // Slotアトリビュートを持つフィールドごとに処理
        foreach (var mi in mis)
        {
            var atts = (SlotAttachmentAttribute[])Attribute.GetCustomAttributes(mi, typeof(SlotAttachmentAttribute));
            if (atts == null) continue;

            foreach (var att in atts)
            {
                // SkelAtt： デザインの値に応じたスキンパーツ
                var fi = typeof(Design).GetField(mi.Name);
                var str = (string)fi.GetValue(design);
                var slotName = att.SlotName;
                // For example, a format "eye{0}" with the field value "12" selects the attachment
                // "eye12".
                var attachmentName = att.AttachmentNameFormat.Replace("{0}", str);
                SetSlotAttachment(slotName, attachmentName);
            }
        }

        // 特別処理
        SetSlotAttachment("hige", design.hige ? "hige" : string.Empty);
        Skeleton.FindBone("hat").Rotation = -design.hatAngle;

        // 背景色
        var colBack = Color.clear;
        if (ColorUtility.TryParseHtmlString(design.cBack, out colBack))
        {
            Camera.main.backgroundColor = colBack;
        }

        // 次がまばたき目番号なら
        var eyeNumber = -1;
        // A non-numeric eye value leaves the blinks flag as it was.
        if (int.TryParse(design.eye, out eyeNumber))
        {
            // 次の目番号が眠たげまでいっていれば、次はまばたきするかを判定
            animator.SetBool("blinks", eyeNumber >= 30 && toggleBlinks.isOn);
        }

        // 瞳は常に正面
        animator.SetBool("eyeFront", design.eyeFront);
    }
    #endregion Designable
}
