/*
 * Drives a particle system each LateUpdate by overwriting particle remaining lifetimes. The share
 * of particles set by PercentHP gets a camera-relative sector value built from one of seven angle
 * slots, and the rest get 2.
 */
using UnityEngine;

public class PFX_Officers : MonoBehaviour
{
  private ParticleSystem MyPFX;
  private ParticleSystem MyPFX_shoot;
  /// <summary>
  /// Shared by every instance; particle i reads slot i % 7.
  /// </summary>
  public static int[] angle = new int[7];
  private static Color ShootColor = new Color(0.83f, 0.89f, 1f);
  private int Rotation = 9;
  public float PercentHP = 1f;
  private int[] angleOut = new int[7];
  private ParticleSystem.Particle[] p;

  private void Start() => this.MyPFX = this.GetComponent<ParticleSystem>();

  private void LateUpdate()
  {
    if (this.p == null || this.p.Length != this.MyPFX.particleCount + 1)
      this.p = new ParticleSystem.Particle[this.MyPFX.particleCount + 1];
    // Camera yaw in tens of degrees, counted backwards: yaw 90 gives 36 - 9 = 27.
    int cameraSector = (int) (36f - Auto_camera.singletone.MainCamera.transform.rotation.eulerAngles.y / 10f);
    for (int index = 0; index < 7; ++index)
    {
      // With Rotation 9 and angle 0 at yaw 90: (27 + 9 + 0) % 36 = 0, then +5 gives 5. Results run
      // from 5 to 40.
      this.angleOut[index] = (cameraSector + this.Rotation + PFX_Officers.angle[index]) % 36;
      if (this.angleOut[index] < 0)
        this.angleOut[index] += 36;
      this.angleOut[index] += 5;
    }
    int particleIndex = 0;
    int particles = this.MyPFX.GetParticles(this.p);
    // With 10 particles and PercentHP 0.5, particles 0 to 4 get sector values and 5 to 9 get 2.
    for (; (double) particleIndex < (double) particles * (double) this.PercentHP; ++particleIndex)
      this.p[particleIndex].remainingLifetime = (float) this.angleOut[particleIndex % 7];
    for (; (double) particleIndex >= (double) particles * (double) this.PercentHP && particleIndex < particles; ++particleIndex)
      this.p[particleIndex].remainingLifetime = 2f;
    this.MyPFX.SetParticles(this.p, particles);
  }
}
