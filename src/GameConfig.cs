/*
 * Maps an input magnitude through an editable curve after scaling it by TimeScale.
 */
using UnityEngine;

public class GameConfig : MonoBehaviour 
{
    public float TimeScale = 1.0f;
    public AnimationCurve InputMapCurve = new AnimationCurve(new Keyframe(0,0),new Keyframe(1,1));

    public float GetMappedInput(float t)
    {
        float result = InputMapCurve.Evaluate(t*TimeScale);
        return result;
    }
}
