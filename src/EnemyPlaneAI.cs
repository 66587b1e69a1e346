/*
 * Steers an enemy rigidbody toward the player. Each physics step it turns to face its last
 * movement and caps its velocity at SpeedPerSecond. It then adds an impulse toward a point that
 * eases toward the player.
 */
using UnityEngine;
using UnityEngine.UI;


public class EnemyPlaneAI : MonoBehaviour
{
    Rigidbody2D PBody;
    Transform player;
    public float SpeedPerSecond = 5f, RotationPerSecond = 1;
    Vector2 PrePosition, SmoothPosition;
    // Start is called before the first frame update
    private void Start()
    {
        player = PlaneController.player.transform;
        PBody = GetComponent<Rigidbody2D>();
    }

    // Update is called once per frame
    private void Update()
    {
    }
    private void FixedUpdate()
    {
        Debug.Log(PBody.position - PrePosition);
        // Vector2.Angle is unsigned, so the sign of the x movement picks the turn side; rightward
        // motion gives a negative z rotation.
        transform.rotation = Quaternion.Euler(0, 0, -((PBody.position - PrePosition).x > 0 ? 1 : -1) * Vector2.Angle(PBody.position - PrePosition, Vector2.up));

        PBody.velocity = Vector2.ClampMagnitude(PBody.velocity, SpeedPerSecond);
        // SmoothPosition keeps the eased target across steps; RotationPerSecond sets how quickly
        // it catches up to the player.
        PBody.AddForce((SmoothPosition = Vector2.Lerp(SmoothPosition, player.position, Time.deltaTime * RotationPerSecond)) - (Vector2)transform.position, ForceMode2D.Impulse);
        PrePosition = PBody.position;
    }
}
