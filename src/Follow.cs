/*
 * Eases this object toward a point two units below the player, keeping its own z, once
 * PlaneController.player exists.
 */
using UnityEngine;

public class Follow : MonoBehaviour
{
    public float Smoothness = 1;
    Transform Plane;

    // Start is called before the first frame update
    private void Start()
    {
        if (PlaneController.player != null)
        {
            Plane = PlaneController.player.transform;
        }
    }
    // Update is called once per frame
    private void Update()
    {
        if(Plane == null)
        {
            if (PlaneController.player != null)
            {
                Plane = PlaneController.player.transform;
            }
        }
        else
        {
            // Lerp covers deltaTime times Smoothness of the gap each frame; at 60 fps with
            // Smoothness 1, that is about 1.7 percent.
            transform.position = Vector3.Lerp(transform.position, new Vector3(Plane.position.x, Plane.position.y - 2, transform.position.z), Time.deltaTime * Smoothness);
        }
    }
}
