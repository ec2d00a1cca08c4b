/*
 * Plays ImpactParticle and points its right axis away from the hit point, then reduces its z
 * rotation by 12 degrees.
 */
using UnityEngine;

public class ImpactParticles : MonoBehaviour
{
    public ParticleSystem ImpactParticle;
    public void PlayParticleTowards(Vector3 hitPoint)
    {
        ImpactParticle.Play();
        transform.right = -(hitPoint - transform.position);
        var euler = transform.localRotation.eulerAngles;
        transform.localRotation = Quaternion.Euler(euler.x, euler.y, euler.z - 12);
    }
}
