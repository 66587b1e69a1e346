/*
 * At Start, launches the bullet with one impulse along its up direction and destroys it after
 * DestroyTime seconds. Hitting any PlaneController destroys the bullet and damages that plane.
 */
using UnityEngine;

public class Bullet : MonoBehaviour
{
    public float Force = 2f, DestroyTime = 5f;
    // Start is called before the first frame update
    private void Start()
    {
        GetComponent<Rigidbody2D>().AddForce(transform.up * Force, ForceMode2D.Impulse);
        Destroy(gameObject, DestroyTime);
    }
    private void OnTriggerEnter2D(Collider2D C)
    {
        if(C.GetComponent<PlaneController>() != null)
        {
            Destroy(gameObject);
            C.GetComponent<PlaneController>().TakeDamage();
        }
    }
}
