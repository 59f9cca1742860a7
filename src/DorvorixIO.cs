/*
 * Stores and restores the current Design as JSON in PlayerPrefs, one key per numbered slot, and
 * reloads the main UI after each Load or ResetDesign.
 */
using UnityEngine;

public class DorvorixIO : MonoBehaviour
{
    #region Inspector
    public DorvorixDesignable designable;
    #endregion Inspector

    #region Private
    private const string KEY_PREFIX = "save";
    #endregion Private

    #region Publics
    public void Load(int slot)
    {
        // Slot 2 maps to the key "save2"; a missing key resets to a default Design instead of
        // failing.
        var key = KEY_PREFIX + slot;
        if (PlayerPrefs.HasKey(key))
        {
            var json = PlayerPrefs.GetString(key);

            // デザインファイルからデザインデータ生成
            designable.Design = JSON.Parse<Design>(json);

            //UIをデザインデータで初期化
            UI_Main.main.LoadUIValues();
        }
        else
        {
            ResetDesign();
        }
    }

    public void Save(int slot)
    {
        var key = KEY_PREFIX + slot;
        var json = JSON.Stringify(designable.Design);
        PlayerPrefs.SetString(key, json);
    }

    public void ResetDesign()
    {
        //デザインデータを初期化
        designable.Design = new Design();

        //UIをデザインデータで初期化
        UI_Main.main.LoadUIValues();
    }
    #endregion Publics
}
