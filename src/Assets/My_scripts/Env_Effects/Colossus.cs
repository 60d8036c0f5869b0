/*
 * Runs one timed strike. Atack moves the object into place, shows it and starts the timer. Update
 * makes one hit after AttackDelay seconds and hides the object after AttackDuration. The hit
 * damages every ship within HitRadius on the horizontal plane that is not defeated and not a
 * tower, ignoring defences, and shakes the camera when the player's ship is hit. Hide tells the
 * ColossusAttack singleton that the attack has finished.
 */
using UnityEngine;

public class Colossus : MonoBehaviour
{
    public bool attacking;

    public float AttackDelay = 3f;
    public float AttackDuration = 6f;
    public float HitRadius = 2f;
    public int CaseDamage = 400;
    public int SailsDamage = 200;
    public int TeamDamage = 100;

    private float timer;
    private bool hitDone;
    private bool targetIsMe;

    public void Atack(bool isMe, Vector3 position)
    {
        targetIsMe = isMe;
        transform.position = position;
        gameObject.SetActive(true);
        attacking = true;
        timer = 0f;
        hitDone = false;
    }

    public void Hide()
    {
        // This guard makes repeated calls do nothing, so OnAttackFinish runs once per attack.
        if (!attacking)
            return;
        attacking = false;
        gameObject.SetActive(false);
        if (SingletonMonoBehaviour<ColossusAttack>.Instance != null)
            SingletonMonoBehaviour<ColossusAttack>.Instance.OnAttackFinish();
    }

    void Update()
    {
        if (!attacking)
            return;
        timer += Time.deltaTime;
        // With the defaults, the hit lands at 3 s and the object hides at 6 s. If AttackDuration
        // were below AttackDelay, the object would hide before any hit.
        if (!hitDone && timer >= AttackDelay)
        {
            hitDone = true;
            Hit();
        }
        if (timer >= AttackDuration)
            Hide();
    }

    private void Hit()
    {
        if (Ship.ShipsArray == null)
            return;
        Vector3 center = transform.position;
        foreach (Ship ship in Ship.ShipsArray)
        {
            if (ship == null || ship.DEFEATED || ship.IsTower)
                continue;
            Vector3 position = ship.transform.position;
            float dx = position.x - center.x;
            float dz = position.z - center.z;
            // Only x and z count, compared squared. With HitRadius 2, a ship offset by (1, 5, 1)
            // is hit because 1 + 1 ≤ 4.
            if (dx * dx + dz * dz > HitRadius * HitRadius)
                continue;
            ship.DamageShip(CaseDamage, SailsDamage, TeamDamage, 0, true, false);
            if (ship.is_Me)
                H_camera.ShakeOnce(targetIsMe ? 10f : 5f);
        }
    }
}
