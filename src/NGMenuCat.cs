/*
 * Runs one of three menu cats through a short entrance and then an idle loop. Activate reads the
 * original yaw, then ChangeCat shows the chosen cat, tweens it from BeginPos to EndPos and plays
 * the run animation. Update sends each frame to the Running or Idle step by mCurStep. Running
 * switches to idle after 0.9 seconds. Idle swaps random idle animations on a timer, turns the cat
 * as the mouse or touch is dragged sideways, and after a rest eases it back to the original yaw.
 * ChangeCat reads mOriRot, so Activate must come before any direct ChangeCat call.
 */
using UnityEngine;

public class NGMenuCat : MonoBehaviour {

    /// <summary>
    /// None makes Update do nothing until ChangeCat sets Running again.
    /// </summary>
    public enum EStep
    {
        None,
        Running,
        Idle,
    }

    /// <summary>
    /// TIME_A and TIME_B bound the random seconds an idle animation plays; TIME_A is also the rest
    /// time before the cat turns back to its original yaw.
    /// </summary>
    public const float TIME_A = 10f;
    public const float TIME_B = 20f;
    /// <summary>
    /// Degrees per pixel per second of drag: a 10 pixel drag in a 0.016 second frame turns the cat
    /// 10 * 140 * 0.016 = 22.4 degrees.
    /// </summary>
    public const float ROT_VEL = 140f;
    /// <summary>
    /// Set only by ChangeCat; both update steps use it without a null check.
    /// </summary>
    protected Animator mCurCat;
    public Animator Cat1;
    public Animator Cat2;
    public Animator Cat3;
    public Transform BeginPos;
    public Transform EndPos;
    public string[] IdleAnims;
	/// <summary>
	/// Shared timer: Running counts toward 0.9 seconds, Idle counts how long the current animation
	/// has played.
	/// </summary>
	protected float mElapsedTime;
    /// <summary>
    /// Counts time spent resting away from the original yaw. It is reset only when the snap back
    /// fires or in ChangeCat, so time from separate pauses adds up.
    /// </summary>
    protected float mRotCheckTime;
    protected EStep mCurStep;
    protected string mCurAnim;
    protected float mCurAnimTime;
    protected bool mIsDragging;
    protected Vector3 mDragBeginPos;

    protected float mCurRot; //--real time rotation
    protected float mTarRot;
    protected float mOriRot; //--our orignial setting rot

    /// <summary>
    /// Clearing the step keeps Update idle if the object is enabled again before the next
    /// ChangeCat.
    /// </summary>
    public void Deactivate()
    {
        gameObject.SetActive(false);
        mCurStep = EStep.None;
    }
    /// <summary>
    /// 1 and 2 pick Cat1 and Cat2; any other value, including 0 or negatives, picks Cat3. Tweens on
    /// the hidden cats are stopped so an earlier entrance move does not keep running on them.
    /// </summary>
    public void ChangeCat(int n)
    {
        if (n == 1)
        {
            mCurCat = Cat1;
            Cat1.gameObject.SetActive(true);
            Cat2.gameObject.SetActive(false);
            Cat3.gameObject.SetActive(false);
            iTween.Stop(Cat2.gameObject);
            iTween.Stop(Cat3.gameObject);
        }
        else if (n == 2)
        {
            mCurCat = Cat2;
            Cat1.gameObject.SetActive(false);
            Cat2.gameObject.SetActive(true);
            Cat3.gameObject.SetActive(false);

            iTween.Stop(Cat1.gameObject);
            iTween.Stop(Cat3.gameObject);
        }
        else
        {
            mCurCat = Cat3;
            Cat1.gameObject.SetActive(false);
            Cat2.gameObject.SetActive(false);
            Cat3.gameObject.SetActive(true);
            iTween.Stop(Cat1.gameObject);
            iTween.Stop(Cat2.gameObject);
        }

        mCurCat.transform.rotation = Quaternion.Euler(0, mOriRot, 0);
        mCurCat.transform.position = BeginPos.position;
        // The move takes 1 second, but UpdateRunning cross-fades to idle at 0.9 seconds, so the
        // idle blend begins just before the cat arrives.
        iTween.MoveTo(mCurCat.gameObject, iTween.Hash("position", EndPos.position, "time", 1.0f, "easetype", iTween.EaseType.linear));

        mCurCat.Play("A_run");
        mElapsedTime = 0;
        mCurStep = EStep.Running;

        // Drops any drag target left from the previous cat so the new one starts facing the
        // original yaw with no pending turn.
        mCurRot = mTarRot = mOriRot;
		
        mRotCheckTime = 0;

        mCurCat.transform.rotation = Quaternion.Euler(0, mCurRot, 0);
    }

    public void Activate(int n)
    {
        // Cat2's local yaw is used as the original yaw for every cat, and later applied as a world
        // rotation.
        mCurRot = mTarRot = mOriRot = Cat2.transform.localEulerAngles.y;
        ChangeCat(n);
    }

    private void UpdateRunning()
    {
        mElapsedTime += Time.deltaTime;
        if (mElapsedTime >= 0.9f)
        {
            mCurCat.CrossFade("A_idle", 0.5f, 0);
            mElapsedTime = 0f;
            mCurStep = EStep.Idle;

            mCurAnim = "A_idle";
            mCurAnimTime = UnityEngine.Random.Range(TIME_A, TIME_B);
        }
    }
    /// <summary>
    /// The first call sees mCurAnim as "A_idle", so any IdleAnims entry other than that is
    /// accepted.
    /// </summary>
    private void ChangeAnimation()
    {
        // Random.Range with ints excludes the upper bound, so every entry of IdleAnims can be
        // picked.
        string an = IdleAnims[UnityEngine.Random.Range(0, IdleAnims.Length)];

        // Loops until a different animation is drawn; with a single IdleAnims entry equal to the
        // current one, this never ends.
        while (true)
        {
            if (an == mCurAnim)
            {
                an = IdleAnims[UnityEngine.Random.Range(0, IdleAnims.Length)];
            }
            else
            {
                break;
            }
        }

        mCurAnim = an;
        mCurCat.CrossFade(mCurAnim, 0.3f, 0);
        // "B_wash" plays for a fixed 3.2 seconds; every other animation gets a random 10 to 20
        // seconds.
        if(mCurAnim == "B_wash")
        {
            mCurAnimTime = 3.2f;
        }
        else
        {
            mCurAnimTime = UnityEngine.Random.Range(TIME_A, TIME_B);
        }
    }

    /// <summary>
    /// Casts a ray from the UI camera through the screen point, with a bit mask that limits it to
    /// one layer. It returns true on any hit there, which keeps taps on the menu UI from starting a
    /// drag.
    /// </summary>
    bool CheckUIHit(Vector3 pos)
    {
        Camera cam = GameManager.GUIMgr.UICam;
        Ray ray = cam.ScreenPointToRay(pos);
        RaycastHit hit;
        int mask = 1 << 16;
        if (Physics.Raycast(ray.origin, ray.direction, out hit, Mathf.Infinity, mask))
        {
            return true;
        }

        return false;
    }

    private void UpdateIdle()
    {
        mElapsedTime += Time.deltaTime;
        if (mElapsedTime > mCurAnimTime)
        {
            ChangeAnimation();
            mElapsedTime = 0;
        }

        //--rot control
        if (Input.GetMouseButtonDown(0))
        {
            // Only a press that misses the UI starts a drag, so holding the mouse after tapping a
            // button does not turn the cat.
            if (!CheckUIHit(Input.mousePosition))
            {
                mIsDragging = true;
                mDragBeginPos = Input.mousePosition;
            }
        }

        if (Input.GetMouseButton(0))
        {
            if (mIsDragging)
            {
                // mDragBeginPos moves each frame, so delta is only this frame's motion. The target
                // is built from mCurRot, not the old target: dragging 10 pixels right in a 0.02
                // second frame sets the target 28 degrees below the current yaw.
                Vector3 delta = Input.mousePosition - mDragBeginPos;
                mDragBeginPos = Input.mousePosition;
                float deltaX = delta.x;
                mTarRot = mCurRot - deltaX * ROT_VEL * Time.deltaTime;
            }
        }

        if (Input.GetMouseButtonUp(0))
        {
            mIsDragging = false;
        }

        // vel is zero at the start of every frame, so no speed carries over; each frame moves part
        // of the way toward the target until the gap is 0.1 degrees or less.
        if (Mathf.Abs(mCurRot - mTarRot) > 0.1f)
        {
            float vel = 0;
            mCurRot = Mathf.SmoothDampAngle(mCurRot, mTarRot, ref vel, 0.05f);
            mCurCat.transform.rotation = Quaternion.Euler(0, mCurRot, 0);
        }
        else if (Mathf.Abs(mCurRot - mOriRot) > 1.0f)
        {
            mRotCheckTime += Time.deltaTime;
            if (mRotCheckTime > TIME_A)
            {
                mTarRot = mOriRot;
                mRotCheckTime = 0;
            }
        }
    }

    // Update is called once per frame
    void Update () 
    {
        switch (mCurStep)
        {
            case EStep.None:
                break;
            case EStep.Running:
                UpdateRunning();
                break;
            case EStep.Idle:
                UpdateIdle();
                break;

        }
	}
}
