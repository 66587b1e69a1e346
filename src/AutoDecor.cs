/*
 * Keeps a decoration sprite scattered around the player. It starts at a random offset from the
 * world origin and drifts slowly rightward each frame. Once it is farther than AutoDecorMax from
 * the player, it jumps to a new random spot near the player. The player transform comes from
 * PlaneController.player and is fetched later if it is missing at Start.
 */
using UnityEngine;

public class AutoDecor : MonoBehaviour
{
    Transform player;
    public float AutoDecorMin = 5, AutoDecorMax = 10;

    // Start is called before the first frame update
    private void Start()
    {
        // The integer overload of Random.Range excludes the maximum, so the order is from 0 to 99.
        GetComponent<SpriteRenderer>().sortingOrder = Random.Range(0, 100);
        if (PlaneController.player != null)
        {
            player = PlaneController.player.transform;
        }
        transform.position = Vector2.zero + new Vector2(GetRandValStart(), GetRandValStart());
    }

    // Update is called once per frame
    void Update()
    {
        transform.position += Vector3.right * Random.Range(0, 1f) * Time.deltaTime;

        if(player == null)
        {
            if(PlaneController.player != null)
            {
                player = PlaneController.player.transform;
            }
            else
            {
                return;
            }
        }
        if (Vector2.Distance(transform.position, player.position) > AutoDecorMax)
        {
            transform.position = (Vector2)player.transform.position + new Vector2(GetRandVal(), GetRandVal());
        }
    }
    float GetRandVal()
    {
        // Each axis gets a magnitude in [Min, Max) with a random sign; with 5 and 10, an axis
        // lands in -10..-5 or 5..10.
        return Random.Range(AutoDecorMin, AutoDecorMax) * (Random.Range(0, 2) == 0 ? -1 : 1);
    }
    float GetRandValStart()
    {
        // The start range begins at zero, so the decoration can appear right at the origin.
        return Random.Range(0, AutoDecorMax) * (Random.Range(0, 2) == 0 ? -1 : 1);
    }
}
