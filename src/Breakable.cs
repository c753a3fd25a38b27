/*
 * Hides the object with a break effect and sound when it is hit by a cannon ball, a fire ball, or
 * a fast enough player, and shows it again when it receives OnRevert.
 */
using UnityEngine;

public class Breakable : MonoBehaviour {
    protected MeshRenderer mMeshRenderer;

    public MeshRenderer MR { get {
            if (mMeshRenderer == null) {
                mMeshRenderer = GetComponent<MeshRenderer>();
            }

            return mMeshRenderer;
        }
    }

    public void Activate() {
        // Deactivating instead of destroying keeps the object, so OnRevert can switch it back on
        // later.
        gameObject.SetActive(false);
        Xft.XffectComponent effect = GameManager.EffectMgr.GetEffect("break");
        effect.transform.position = transform.position;
        effect.Active();

        AudioController.Play("s_break");
    }

    private void OnRevert() {
        gameObject.SetActive(true);
    }

    public void OnActivate() {
        Activate();
    }

    private void OnCollisionEnter(Collision collision)
    {
        GameObject other = collision.collider.gameObject;
        // A player breaks it only with the FireBall buff and a squared relative speed of at least
        // 15, about 3.9 units per second; the empty branch is the case that goes on to Activate.
        if (other.tag == "Player") {
            float sqrRelativeVelocity = collision.relativeVelocity.sqrMagnitude;
            PlayerEntity player = other.GetComponent<PlayerEntity>();
            if (player.ContainsBuff(BaseBuff.EType.FireBall) && sqrRelativeVelocity >= 15) {
            } else {
                return;
            }
        } else if (other.tag != "CannonBall" && other.tag != "FireBall") {
            return;
        }

        Activate();
    }
}
