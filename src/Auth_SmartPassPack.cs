/*
 * Opens a conversion URL in the system browser at most once per install, gated on network
 * reachability and a PlayerPrefs flag. sendScaleoutConversion is the entry point and calls
 * isConnected, then isFirst, then openConversionUrl.
 */
using UnityEngine;

public class Auth_SmartPassPack
{
    private const string SO_CONVERSION_URL = "http://i.socdm.com/a/s/cv.html";

    /// <summary> コンバージョン送信(初回のみ) </summary>
    public static bool sendScaleoutConversion(string p_cvId, string p_cUrl)
    {
        // Reachability is checked before isFirst, so an offline call leaves the flag unset and a
        // later online call can still send. Every path returns true.
        if (!isConnected())
        {
            return true;
        }
        if (!isFirst())
        {
            return true;
        }
        openConversionUrl(p_cvId, p_cUrl);
        return true;
    }

    /// <summary> 初回かどうか </summary>
    private static bool isFirst()
    {
        int l_nValue = PlayerPrefs.GetInt("SCALEOUT_CV_KEY", 0);
        Debug.Log("isFirst = " + l_nValue);
        if (l_nValue == 0)
        {
            PlayerPrefs.SetInt("SCALEOUT_CV_KEY", 1);
            PlayerPrefs.Save();
            return true;
        }
        return false;
    }

    /// <summary> ネットワークに接続されているか </summary>
    private static bool isConnected()
    {
        return Application.internetReachability != NetworkReachability.NotReachable;
    }

    private static void openConversionUrl(string cvId, string cUrl)
    {
        string l_strUrl = SO_CONVERSION_URL + "?cvid=" + cvId + "&c_url=" + cUrl;
        Debug.Log("Conversion = " + l_strUrl);
        Application.OpenURL(l_strUrl);
    }
}
