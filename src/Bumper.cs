/*
 * On contact with a player, plays a sound and a hit effect at the contact point and throws the
 * player's rigidbody along the reflection of the relative velocity. It also restarts a black to
 * white and back flash on this bumper's material, which Update advances.
 */
using UnityEngine;

public class Bumper : MonoBehaviour {
    public float Magnitude = 40;

    protected Material mMat;
    
    protected float mElapsedTime;
    protected bool mDoFlash;

    public Material Mat { get {
            if (mMat == null) {
                // Reading material gives this renderer its own material instance, so the flash
                // colours only this bumper.
                mMat = GetComponent<MeshRenderer>().material;
            }

            return mMat;
        } }

    void Start() {
        Mat.SetColor("_Color", Color.black);
        mDoFlash = false;
    }

    void Update() {
        if (!mDoFlash) {
            return;
        }

        mElapsedTime += Time.deltaTime;
        // dest counts tenths of a second: the colour ramps black to white from 0 to 1, stays white
        // until 1.4 because Lerp clamps, fades back to black by 2.4, and then the flash ends,
        // about 0.24 seconds in all.
        float dest = mElapsedTime / 0.1f;
        if (dest > 2.4f) {
            mDoFlash = false;
            return;
        } else if (dest > 1.4f) {
            dest -= 1.4f;
            Color color = Color.Lerp(Color.white, Color.black, dest);
            Mat.SetColor("_Color", color);
        } else {
            Color color = Color.Lerp(Color.black, Color.white, dest);
            Mat.SetColor("_Color", color);
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        PlayerEntity player = collision.collider.GetComponent<PlayerEntity>();
        if (player == null) {
            return;
        }

        AudioController.Play("s_bump");

        Xft.XffectComponent effect = GameManager.Instance.EffectCache.GetEffect("hit_star");
        effect.transform.position = collision.contacts[0].point;
        effect.Active();
        mDoFlash = true;
        mElapsedTime = 0;

        Vector3 normal = collision.contacts[0].normal;
        Vector3 dest = Vector3.Reflect(collision.relativeVelocity, normal);

        Rigidbody rigid = collision.collider.GetComponent<Rigidbody>();
        if (rigid != null) {
            // Only the reflected direction is kept, so every hit adds the same Magnitude of
            // velocity, while the torque uses the full reflected vector.
            rigid.AddForce(dest.normalized * Magnitude, ForceMode.VelocityChange);
            rigid.AddTorque(-dest, ForceMode.VelocityChange);
        }
    }
}
