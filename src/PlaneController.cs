/*
 * Flies the player plane and handles its shooting, shield, temporary power-ups and death. A copy
 * tagged Decoy skips setup and only shows its sprite before the round starts. Every other copy
 * registers itself as the static player that spawners read. Each physics step, input sets a far
 * destination point, and the plane eases its speed and rotation toward it. AutoShoot fires on a
 * timer, and TakeDamage either uses up the shield or ends the game by setting Master.gGameOver.
 */
using UnityEngine;
using System;
using GooglePlayGames;
using UnityStandardAssets.CrossPlatformInput;

public class PlaneController : MonoBehaviour
{

	public static GameObject player;
    public float SpeedPerSecond = 5;
    public float RotationSpeedPerSecond = 1;
    public float ShootSpeed = 1;
    protected Transform[] BPos;
    public GameObject Bullet;
    protected Rigidbody2D PlaneBody;
    public float AutoDecorMin = 5;
    public float AutoDecorMax = 10;
    protected float ZRot;
    protected Vector2 Destination = new Vector2(0,10000);
    protected float Angle0, Angle1;
    public GameObject ExplosionAnim;
    private int bulletcount;
    private bool Shielded;
    private Vector2 Odest;
    private LineRenderer Line;

    public bool Heavy;

    // Use this for initialization
    void Awake()
	{
		if (tag == "Decoy")
			return;
		Shielded = false;
		player = gameObject;
	}

	void Start ()
    {
		if (tag == "Decoy")
			return;
        Line = GetComponent<LineRenderer>();
        DrawCircle();
		PlaneBody = GetComponent<Rigidbody2D>();
        // The result includes this object's own transform at index 0, so BPos[1] and BPos[2] are
        // the first child transforms.
        BPos = GetComponentsInChildren<Transform>();
        InvokeRepeating("AutoShoot", 0, ShootSpeed);
    }

    void DrawCircle()
    {
        Line.sortingLayerName = "Action";
        float x, y;
        float deg = 40;
        // Ten points at 40° steps (40° to 400°) on a radius-2 circle, so the last point lands on
        // the first and closes the ring. The LineRenderer must hold at least 10 positions.
        for (int i = 0; i < 10; i++)
        {
            x = Mathf.Sin(Mathf.Deg2Rad * deg) * 2;
            y = Mathf.Cos(Mathf.Deg2Rad * deg) * 2;
            Line.SetPosition(i, new Vector3(x, y, 0));
            deg += 40; 
        }
        Line.enabled = false;
    }


    // Update is called once per frame
    void Update ()
    {
		if (tag == "Decoy")
		{
			GetComponent<SpriteRenderer> ().enabled = !Master.gGameStart;
			return;
		}

		// While the game is over this runs every frame, and a shield absorbs one such hit.
		if (Master.gGameOver)
            TakeDamage();
    }

    void FixedUpdate()
    {
        if (Master.gGamePaused || Master.gGameOver  || !Master.gGameStart || tag == "Decoy")
            return;
        GetInput();
        //Find out how much we should do based on real time
        PlaneBody.velocity = Vector2.Lerp(PlaneBody.velocity, transform.up * SpeedPerSecond, Time.deltaTime * 5);
        Angle1 = Vector2.Angle(transform.up, Destination - (Vector2)transform.position);
        // Angle1 has no sign, so the sign comes from the side: a destination within 90° of
        // transform.right is to the right, and ZRot decreases (clockwise). With Angle1 = 60, a
        // step of 0.02 and speed 1, ZRot moves by 1.2°.
        if (Vector2.Angle(transform.right, Destination - (Vector2)transform.position) <= 90)
            ZRot = Mathf.Lerp(ZRot, ZRot - Angle1, Time.deltaTime * RotationSpeedPerSecond);
        else
            ZRot = Mathf.Lerp(ZRot, ZRot + Angle1, Time.deltaTime * RotationSpeedPerSecond);
        transform.rotation = Quaternion.Euler(0f, 0f, ZRot);
    }

    protected virtual void GetInput()
    {
        Odest = Destination;
        if (CrossPlatformInputManager.GetAxis("Horizontal") != 0 || CrossPlatformInputManager.GetAxis("Vertical") != 0)
            Destination = (Vector2)transform.position + new Vector2(CrossPlatformInputManager.GetAxis("Horizontal"), CrossPlatformInputManager.GetAxis("Vertical")) * 1000;
        // This compares the old and new destination points as vectors from the world origin, not
        // as headings from the plane.
        if (Vector2.Angle(Odest, Destination) > 45)
			PlayGamesPlatform.Instance.IncrementAchievement("ACHIEVEMENT_ID_PLACEHOLDER", 1, (bool success) => {});
    }
    protected virtual void AutoShoot()
    {
		if (Master.gGamePaused || Master.gGameOver || !Master.gGameStart)
            return;
        if (Heavy)
        {
            // Heavy mode fires two bullets from the first two child points; normal mode fires one
            // from the plane itself.
            Instantiate(Bullet, BPos[1].position, BPos[1].rotation);
            Instantiate(Bullet, BPos[2].position, BPos[2].rotation);
        }
        else
            Instantiate(Bullet, BPos[0].position, BPos[0].rotation);
    }

    public virtual void TakeDamage()
    {
        // The two explosion effects get random rotations and are removed after 3 seconds.
        Destroy(Instantiate(ExplosionAnim, transform.position, Quaternion.Euler(0f, 0f, UnityEngine.Random.Range(0f, 360f))), 3);
        Destroy(Instantiate(ExplosionAnim, transform.position, Quaternion.Euler(0f, 0f, UnityEngine.Random.Range(0f, 360f))), 3);
        if (Shielded)
        {
            Line.enabled = false;
            Shielded = false;
        }
        else
        {
			PlaneBody.velocity = Vector2.zero;
            player = null;
			Master.gGameOver = true;
            Destroy(gameObject);
        }
    }

    public void Shield()
    {
        Shielded = true;
        Line.enabled = true;
    }

    public void SpeedBoost()
    {
        SpeedPerSecond++;
        // Each call adds 1 and schedules its own undo, so stacked boosts wear off one at a time.
        Invoke("ResetSpeed", 5);
    }

    void ResetSpeed()
    {
        SpeedPerSecond--;
    }

    public void MakeHeavy()
    {
        // While already heavy, a further pickup neither extends nor restarts the 7-second timer.
        if(!Heavy)
        {
            Heavy = true;
            Invoke("UndoHeavy", 7);
        }
    }

    void UndoHeavy()
    {
        Heavy = false;
    }
}
