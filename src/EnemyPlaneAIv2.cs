/*
 * Builds an enemy plane on PlaneController that spawns at a random offset around the player and
 * steers its Destination at the player. Unless tagged Decoy, it calls AutoShoot every ShootSpeed
 * seconds and destroys itself through TakeDamage after 60 seconds. When it dies it spawns two
 * randomly rotated explosions and updates the Master counters.
 */
using UnityEngine;
public class EnemyPlaneAIv2 : PlaneController
{
    private void Awake()
    {
        transform.position = (Vector2)PlaneController.player.transform.position + new Vector2(GetRandVal(), GetRandVal());
    }
    private void Start()
    {
        if(tag == "Decoy")
        {
            return;
        }
        PlaneBody = GetComponent<Rigidbody2D>();
        // GetComponentsInChildren also returns this object's own transform.
        BPos = GetComponentsInChildren<Transform>();
        InvokeRepeating("AutoShoot", 0, ShootSpeed);
        Invoke("TakeDamage", 60);
    }
    protected override void GetInput()
    {
        Destination = PlaneController.player.transform.position;
    }
    public override void TakeDamage()
    {
        // Only the first hit counts: the plane lives until frame end, and a second hit would score
        // and free its slot again.
        if (!enabled)
            return;
        enabled = false;
        // Each explosion instance is removed after three seconds.
        Destroy(Instantiate(ExplosionAnim, transform.position, Quaternion.Euler(0, 0, Random.Range(0f, 360f))), 3);
        Destroy(Instantiate(ExplosionAnim, transform.position, Quaternion.Euler(0, 0, Random.Range(0f, 360f))), 3);
        Master.Score += 10;
        Master.CurExpo++;
        Destroy(gameObject);
        Master.Count--;
    }

    float GetRandVal()
    {
        return Random.Range(AutoDecorMin, AutoDecorMax) * (Random.Range(0, 2) == 0 ? -1 : 1);
    }
}
