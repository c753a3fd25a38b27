/*
 * Anything entering this trigger instantly pushes the player along this object's forward axis and
 * spins it about its right axis.
 */
using UnityEngine;

public class Accelerator : MonoBehaviour {
    public float Magnitude = 100;

    private void OnTriggerEnter(Collider other) {
        GameManager.Instance.Player.AddForce(EForce.Force, transform.forward * Magnitude, ForceMode.VelocityChange);
        GameManager.Instance.Player.AddForce(EForce.Torque, transform.right * Magnitude, ForceMode.VelocityChange);
    }
}
