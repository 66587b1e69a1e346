/*
 * Places a pickup at a random offset from the player, destroys it once the game is over, and on
 * touching a Player-tagged collider applies one effect, plays its sound, then hides it and
 * destroys it a second later.
 */
using UnityEngine;

public class PowerUps : MonoBehaviour
{
    public bool Shield, SpeedUp, Coin, Heavy;

    void Start()
    {
        this.transform.position = (Vector2)PlaneController.player.transform.position + new Vector2(GetRandVal(), GetRandVal());
    }
	
	void Update ()
    {
        if (Master.gGameOver)
            Destroy(this.gameObject);
    }

    float GetRandVal()
    {
        // Integer Random.Range excludes its maximum, so each axis offset is 5 to 9 units with a
        // random sign, e.g. 7 * -1 = -7.
        return Random.Range(5, 10) * (Random.Range(0, 2) == 0 ? -1 : 1);
    }

    void OnTriggerEnter2D(Collider2D C)
    {
        if(C.tag == "Player")
        {
            if (C.GetComponent<PlaneController>() != null)
            {
                PowerUp(C.GetComponent<PlaneController>());
                GooglePlayGames.PlayGamesPlatform.Instance.IncrementAchievement(GPGSIds.achievement_powerplay, 1, (bool success) => { });
            }
            this.GetComponent<AudioSource>().Play();
            // Hiding and disabling the collider stops repeat pickups while the sound plays out.
            this.GetComponent<SpriteRenderer>().enabled = false;
            this.GetComponent<BoxCollider2D>().enabled = false;
            GameObject.Destroy(this.gameObject, 1);
        }
    }

    public virtual void PowerUp(PlaneController PC)
    {
        Master.PCount--;
        // Only the first true flag in this order takes effect.
        if (Shield)
            PC.Shield();
        else if (SpeedUp)
            PC.SpeedBoost();
        else if (Coin)
        {
            Master.Score += 10;
            Master.AddGold();
        }
        else if (Heavy)
        {
            PC.MakeHeavy();
        }
    }
}
