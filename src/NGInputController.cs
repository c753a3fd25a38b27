/*
 * Turns player input into a 2D vector each frame and converts it into camera-relative world
 * directions for force and torque. Update zeroes the vector, then reads the keyboard axes in the
 * editor or the on-screen touch buttons elsewhere. Both paths scale by a multiplier that Config
 * maps from how long input has been held.
 */
using UnityEngine;

public class NGInputController : MonoBehaviour
{
    protected Vector2 mCurrentInput = Vector2.zero;
    protected Camera mUICamera;
    //================================================
    public Vector2 CurrentInput
    {
        get
        {
            return mCurrentInput;
        }
    }

    public Camera UICamera
    {
        get
        {
            if (mUICamera == null)
            {
                mUICamera = NGUITools.FindCameraForLayer(gameObject.layer);
            }
            return mUICamera;
        }
    }

	//==================================================
    public Vector3 GetTorqueInput()
    {
        // Maps input (x, y) to (y, 0, -x), the horizontal axis perpendicular to GetForceInput's
        // direction; for example, input (0, 1) gives (1, 0, 0) before camera rotation. Flattening
        // after rotation drops the camera pitch, and Normalize discards the multiplier, leaving
        // only the direction, or zero when there is no input.
        Vector3 dir = mCurrentInput;
        dir.x = mCurrentInput.y;
        dir.z = -mCurrentInput.x;
        dir.y = 0f;
        dir = CameraController.Instance.transform.TransformDirection(dir);
        dir.y = 0f;
        dir.Normalize();
        
        return dir;
    }


    public Vector3 GetForceInput()
    {
        Vector3 dir = mCurrentInput;
        dir.x = mCurrentInput.x;
        dir.z = mCurrentInput.y;
        dir.y = 0f;
        dir = CameraController.Instance.transform.TransformDirection(dir);
        dir.y = 0f;
        dir.Normalize();
        
        return dir;
    }

    protected float mPressedTime = 0f;

    private void UpdateKeyboardInput()
    {
        if (Input.anyKey)
        {
            mPressedTime += Time.deltaTime;
        }
        else
        {
            mPressedTime = 0f;
        }

        float multiplier = GameManager.Instance.Config.GetMappedInput(mPressedTime);
        mCurrentInput.x = Input.GetAxis("Horizontal") * multiplier;
        mCurrentInput.y = Input.GetAxis("Vertical") * multiplier;        
    }

    private void CheckInputHit(Vector3 screenPos)
    {
        Ray ray = UICamera.ScreenPointToRay(screenPos);
        RaycastHit hit;
        // Only colliders on layer 16 count as buttons, and a ray that misses them adds nothing.
        if (!Physics.Raycast(ray.origin, ray.direction, out hit, Mathf.Infinity, (1 << 16)))
        {
            return;
        }

        float multiplier = GameManager.Instance.Config.GetMappedInput(mPressedTime);

        // Button direction comes from the collider name, checked in this order, so a name
        // containing both "up" and "down" counts as up. Several touches add together; up plus
        // right gives (m, m).
        if (hit.collider.name.Contains("up"))
        {
            mCurrentInput.y += multiplier;
        }
        else if (hit.collider.name.Contains("down"))
        {
            mCurrentInput.y += -multiplier;
        }
        else if (hit.collider.name.Contains("left"))
        {
            mCurrentInput.x += -multiplier;
        }
        else if (hit.collider.name.Contains("right"))
        {
            mCurrentInput.x += multiplier;
        }
        else
        {
            Debug.LogWarning("unknow collider:" + hit.collider.name);
        }
    }

    private void UpdateUIInput()
    {
        if (Input.touchCount > 0)
        {
            mPressedTime += Time.deltaTime;
        }
        else
        {
            mPressedTime = 0f;
            return;
        }

        for (int i = 0; i < Input.touchCount; i++)
        {
            Touch t = Input.GetTouch(i);
            CheckInputHit(t.position);
        }
    }

    private void Update()
    {
        mCurrentInput = Vector3.zero;
        if (Application.isEditor)
        {
            UpdateKeyboardInput();
        }
        else
        {
            UpdateUIInput();
        }
    }
}
