using UnityEngine;

public class FriendCode : MonoBehaviour 
{
    public string Chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
    public string[] Codes = new string[10000];

    // This is expensive, but check whether a given 6 alphbet code can be used as a frieend code
    public bool IsValidCode(string code)
    {
        // If this is my friend code, return false
        if(code == GameManager.Instance.PData.Fcode) return false;

        // Search the list
        for(int i = 0; i < 10000; i++)
        {
            if(Codes[i] == code) return true;
        }
        return false;
    }

    public string GetOriginalCode()
    {
        int seed = System.Guid.NewGuid().GetHashCode();
        // The seed comes from a fresh Guid so each install picks a different code, and it reseeds
        // Unity's global Random for every later caller too.
        Random.seed = seed;
        Debug.Log("Initializing for my friend code, the seed is: " + Random.seed);
        // The int overload of Random.Range excludes its upper bound, so indices run 0 to 9999.
        return Codes[Random.Range(0, 10000)];
    }

    public string GetRandomCode()
    {
        // Get a random 6 letters combined string
        string str = string.Empty;
        for(int i = 0; i < 6; i++)
        {
            // The upper bound is exclusive, so every character of Chars can be drawn.
            char c = Chars[Random.Range(0, Chars.Length)];
            str += c;
        }

        return str;
    }

    bool CodesExists(string code)
    {
        for(int i = 0; i < 10000; i++)
        {
            if(Codes[i] == code) return true;
        }
        return false;
    }

    public void GenerateCodes()
    {
        // Each new code is checked against the whole array, so generation costs about 10000 x
        // 10000 / 2 comparisons plus retries.
        Codes = new string[10000];
        for(int i = 0; i < 10000; i++)
        {
            string code = GetRandomCode();

            // Redraw until the code is unique so no two list entries are the same.
            while(CodesExists(code))
            {
                code = GetRandomCode();
            }

            Codes[i] = code;
        }
    }
}
