/*
 * Replays the attached particle system and its children at random intervals between intervalMin
 * and intervalMax seconds. Without a ParticleSystem, the component disables itself.
 */
using UnityEngine;

public class ParticleSystemLoop : MonoBehaviour
{
  private float timer;
  [SerializeField]
  private float intervalMin = 2f;
  [SerializeField]
  private float intervalMax = 5f;
  private ParticleSystem ps;

  private void Start()
  {
    this.ps = this.GetComponent<ParticleSystem>();
    if (this.ps == null)
    {
      this.enabled = false;
    }
    else
    {
      this.timer = Random.Range(this.intervalMin, this.intervalMax);
    }
  }

  private void Update()
  {
    this.timer -= Time.deltaTime;
    if ((double) this.timer >= 0.0)
      return;
    // Adding instead of resetting carries the overshoot below zero into the next interval.
    this.timer += Random.Range(this.intervalMin, this.intervalMax);
    if (this.ps == null)
      return;
    this.ps.Play(true);
  }
}
