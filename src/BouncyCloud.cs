/*
 * On collision with an object that has a PlayerEntity, plays a jump sound, sets the player to
 * Bouncing with drag values from its DataPref, kicks it straight up by Magnitude with a spin about
 * the vertical axis, and starts a bounce effect at its position.
 */
using UnityEngine;

public class BouncyCloud : MonoBehaviour {
    public float Magnitude = 34.0f;

    private void OnCollisionEnter(Collision collision)
    {
        PlayerEntity player = collision.collider.gameObject.GetComponent<PlayerEntity>();
        if (player == null)
        {
            return;
        }

        AudioController.Play("s_jump");
        player.State = EState.Bouncing;
        player.Rigid.drag = player.DataPref.InAirDrag;
        player.Rigid.angularDrag = player.DataPref.SlowdownDrag;
        Vector3 kick = Vector3.up;
        player.AddForce(EForce.Force, kick * Magnitude, ForceMode.VelocityChange);
        player.AddForce(EForce.Torque, -kick, ForceMode.VelocityChange);

        Xft.XffectComponent effect = GameManager.EffectMgr.GetEffect("bounce_cloud");
        effect.transform.position = player.transform.position;
        effect.Active();
    }
}
