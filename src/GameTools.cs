/*
 * Static helpers for the game: input reading shaped by GameConfig's curve, player collision tests,
 * time formatting, random chance checks, and saving and loading byte files under the persistent
 * data path. The input helpers need GameManager.Instance to exist, because they read its Config.
 */
using UnityEngine;

public class GameTools
{
    public static float GetInputX()
    {
        float input = 0;

        input = Input.GetAxis("Horizontal");
        // The curve is evaluated on the absolute axis value, and the sign comes back from
        // multiplying by the raw input: -0.5 with a linear curve gives -0.5 * 0.5 = -0.25.
        float absX = input;
        if (absX < 0) absX = -absX;
        float axis = GameManager.Instance.Config.GetMappedInput(absX);

        return input * axis;
    }

    public static float GetInputY()
    {
        float input = 0;

        input = Input.GetAxis("Vertical");
        float absY = input;
        if (absY < 0) absY = -absY;

        float axis = GameManager.Instance.Config.GetMappedInput(absY);
        return input*axis;
    }

    public static Vector2 GetInputForce()
    {
        Vector2 force =Vector2.zero;

        force.x = GetInputX();
        force.y = GetInputY();

        return force;
    }

    //检测碰撞是否为Player引起
    public static bool CheckPlayerCollision(Collision collision)
    {
        return collision.collider.gameObject.tag == "Player";
    }

    //alter float to time string
    public static string TimeToString(float time)
    {
        // Truncates to tenths without rounding: 12.37 gives "12.3".
        int firstPart = Mathf.FloorToInt(time);
        int secondPart = Mathf.FloorToInt((time - firstPart) * 10);

        string result = string.Empty + firstPart + "." + secondPart;

        return result;
    }

    //检测是否触发随机效果
    public static bool CheckProbability(float p)
    {
        // With p of 0.8, about 80 percent of calls return true.
        float rand = UnityEngine.Random.Range(0f, 1f);
        if (rand < p)
        {
            return true;
        }

        return false;
    }

    //---------------------
    //File System
    //--------------------

    //是否允许访问文件
    public static bool fileAccess
    {
        get
        {
            return
                Application.platform != RuntimePlatform.WindowsWebPlayer &&
                Application.platform != RuntimePlatform.OSXWebPlayer;
        }
    }

    //检查文件是否存在
    public static bool FileExists(string fileName)
    {
        string filePath = Application.persistentDataPath + "/" + fileName;
        return System.IO.File.Exists(filePath);
    }

    public static bool Save(string fileName, byte[] bytes)
    {
        if (!fileAccess) return false;

        string file = Application.persistentDataPath + "/" + fileName;

        // A null byte array means delete: the file is removed if present and the call reports
        // success.
        if (bytes == null)
        {
            //删除这个文件
            if (System.IO.File.Exists(file))
            {
                //文件存在，删除
                System.IO.File.Delete(file);
            }
            return true;
        }

        System.IO.FileStream fs = null;

        try
        {
            // If the file cannot be created, the message is logged and false is returned.
            fs = System.IO.File.Create(file);
        }
        catch (System.Exception ex)
        {
            UnityEngine.Debug.LogError(ex.Message);
            return false;
        }

        fs.Write(bytes, 0, bytes.Length);
        fs.Close();

        return true;
    }

    /// <summary>
    /// Returns null when file access is off or the file is absent, so callers can treat null as no
    /// data.
    /// </summary>
    public static byte[] Load(string fileName)
    {
        if (!fileAccess)
            return null;

        string filePath = Application.persistentDataPath + "/" + fileName;

        if (System.IO.File.Exists(filePath))
        {
            return System.IO.File.ReadAllBytes(filePath);
        }

        return null;
    }
}
