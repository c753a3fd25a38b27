/*
 * Positions a UI object for the current screen shape. On Awake it classifies the aspect ratio as
 * an iPhone 4, iPhone 5 or iPad layout, then copies the matching inspector position, scale and, if
 * enabled, label line width onto this object. Static helpers also report whether the build counts
 * as Retina and whether either screen side is 2048 pixels.
 */
using UnityEngine;

public class IphoneConfig : MonoBehaviour
{
    public static float RetinaFix = 18;
    public static bool IsChinese
    {
        get
        {
            return false;
        }
    }

    public enum EResolution
    {
        Iphone4,        //320*480
        Iphone5,        //320*568
        IPad            //1024*768
    }

    public static EResolution GetResolution()
    {
        EResolution result = EResolution.Iphone4;

        // This is width over height, so landscape sizes match: 1136x640 gives 1.775 and picks
        // Iphone5, and 2048x1536 gives 1.333 and picks IPad. 960x640 gives 1.5, matches neither
        // and falls back to Iphone4. Portrait sizes give ratios below 1 and always land on
        // Iphone4.
        float ran = Screen.width * 1.0f / (Screen.height * 1.0f);
        float i5Ran3 = 1.775f;
        float i5Ran4 = 1.7777778f;
        float ipadRan = 1.3333334f;

        if (Mathf.Approximately(ran, ipadRan))
        {
            result = EResolution.IPad;
        }
        else
        if (Mathf.Approximately(ran, i5Ran3) || Mathf.Approximately(ran, i5Ran4))
        {
            result = EResolution.Iphone5;
        }
        else
        {
            result = EResolution.Iphone4;
        }

        return result;
    }

    //转换为Iphone5的分辨率
    public void ApplyToIphone5()
    {
        transform.localPosition = IP5Pos;
        transform.localScale = IP5Scale;

        // The line width changes only when UseTextConfig is on and a UILabel sits on the same
        // object.
        if (UseTextConfig)
        {
            UILabel text = gameObject.GetComponent<UILabel>();
            if (text != null)
            {
                text.lineWidth = IP5TextWidth;
            }
        }
    }

    public void ApplyToIphone4()
    {
        transform.localPosition = UniversalPos;
        transform.localScale = UniversalScale;

        if (UseTextConfig)
        {
            UILabel text = gameObject.GetComponent<UILabel>();
            if (text != null)
            {
                text.lineWidth = UniversalTextWidth;
            }
        }
    }

    public void ApplyToIpad()
    {
        transform.localPosition = IpadPos;
        transform.localScale = IpadScale;

        if (UseTextConfig)
        {
            UILabel text = gameObject.GetComponent<UILabel>();
            if (text != null)
            {
                text.lineWidth = IpadTextWidth;
            }
        }
    }

    //apply itself config
    private void Awake()
    {
        EResolution reso = GetResolution();

        if (reso == EResolution.Iphone5)
        {
            ApplyToIphone5();
        }
        else
            if (reso == EResolution.IPad)
            {
                ApplyToIpad();
            }
            else
            {
                ApplyToIphone4();
            }
    }

    public static bool IsRetina()
    {
        // Any run outside the editor counts as Retina; no device check is made.
        if (Application.isEditor)
        {
            return false;
        }


        return true;
    }

    public static bool IsHighRes()
    {
        if (Screen.width == 2048 || Screen.height == 2048)
        {
            return true;
        }

        return false;
    }

    //由于Transform在IOS的设备中有冲突
    //因此在这里记录ip5的movement变换
    public Vector3 IP5Pos;
    public Vector3 IP5Scale;

    public Vector3 UniversalPos;
    public Vector3 UniversalScale;

    public Vector3 IpadPos;
    public Vector3 IpadScale;

    //Label LineWidth的修正
    public bool UseTextConfig = false;
    public int IP5TextWidth;
    public int UniversalTextWidth;
    public int IpadTextWidth;

  
}
