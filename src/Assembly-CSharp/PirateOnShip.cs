/*
 * Same idle motion as PirateAnimation, without the singleton or the date-based child. Body and
 * head target angles are re-rolled every 0.25 to 0.95 seconds. Every frame each applied value goes
 * through H_math.Flow with its target and is then written to Case and Head when they are set.
 */
using UnityEngine;

public class PirateOnShip : MonoBehaviour
{
  public float caseRotationZ;
  public float caseRotationX;
  public float caseRotationY;
  public float headRotationX;
  public float headRotationY;
  public float headRotationZ;
  public float _caseRotationZ;
  public float _caseRotationX;
  public float _caseRotationY;
  public float _headRotationX;
  public float _headRotationY;
  public float _headRotationZ;
  private float ChangerBehav;
  public Transform Case;
  public Transform Head;

  private void Update()
  {
    this.ChangerBehav += Time.deltaTime;
    if ((double) this.ChangerBehav > 0.949999988079071)
    {
      // The random restart value lets re-roll timing drift apart between instances after the first
      // roll.
      this.ChangerBehav = Random.Range(0.0f, 0.7f);
      if (Random.Range(0, 100) < 17)
        this.caseRotationZ = (float) Random.Range(-9, 18);
      if (Random.Range(0, 100) < 10)
        this.caseRotationX = (float) Random.Range(-10, 4);
      if (Random.Range(0, 100) < 17)
        this.caseRotationY = (float) Random.Range(-4, 4);
      if (Random.Range(0, 100) < 10)
        this.headRotationX = (float) Random.Range(25, -19);
      if (Random.Range(0, 100) < 17)
        this.headRotationY = (float) Random.Range(-10, 10);
      if (Random.Range(0, 100) < 17)
        this.headRotationZ = (float) Random.Range(-50, 50);
    }
    // Each underscore value is passed by reference so H_math.Flow can change it in place. The two
    // numbers differ per axis and are larger for the body than for the head.
    H_math.Flow(ref this._caseRotationZ, this.caseRotationZ, 8f, 9);
    H_math.Flow(ref this._caseRotationX, this.caseRotationX, 9f, 10);
    H_math.Flow(ref this._caseRotationY, this.caseRotationY, 9f, 10);
    H_math.Flow(ref this._headRotationX, this.headRotationX, 5f, 6);
    H_math.Flow(ref this._headRotationY, this.headRotationY, 5f, 6);
    H_math.Flow(ref this._headRotationZ, this.headRotationZ, 4f, 5);
    if (this.Case != null)
      this.Case.localRotation = Quaternion.Euler(this._caseRotationX, this._caseRotationY, this._caseRotationZ);
    if (!(this.Head != null))
      return;
    this.Head.localRotation = Quaternion.Euler(this._headRotationX, this._headRotationY, this._headRotationZ);
  }
}
