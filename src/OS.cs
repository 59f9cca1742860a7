/*
 * Reports English while forceEnglish is set, otherwise the system language; the static flag
 * survives scene reloads.
 */
using UnityEngine;

public class OS : MonoBehaviour {
    public static bool forceEnglish = false;

    public static SystemLanguage Lang {
        get {
            if( forceEnglish ) return SystemLanguage.English;

            return Application.systemLanguage;
        }
    }
}
