/*
 * Runs the round through shared static state: flags for started, paused and over, plus score, gold
 * and the chosen player slot, which other scripts read and set. Awake loads saved gold, player
 * slot and audio setting, and Start then runs enemy and power-up spawning every 5 seconds. Spawns
 * go 100 units above PlaneController.player and only while a round is running. Update eases this
 * object toward the chosen player slot before a round starts and counts time during it, and
 * OnPostRender draws screen-edge arrows toward distant power-ups and enemies.
 */
using UnityEngine;

public class Master : MonoBehaviour
{

	public static bool gGameOver;
	public static bool gGamePaused;
	public static bool gGameStart;
	public static float Score;
	public static float HighScore;
	public static float Gold;
	public static float CurPlayer = 1;
    public static float CurExpo;
    public static float CurTime;
    public static float CurGold;
	public static bool sAudioEnabled = true;
	public GameObject[] PowerUps;
	public GameObject[] Enemy;
	public static int Count;
	public static int PCount;
	public Material mat;

	private void Awake()
	{
		// Gold is held as a float but saved as an int, so the stored value drops any fraction.
		Gold = PlayerPrefs.GetInt ("GOLD", 0);
		CurPlayer = PlayerPrefs.GetInt ("PLAYER", 0);
		// A missing AUDIO key defaults to 1, so sound starts on.
		sAudioEnabled = PlayerPrefs.GetInt ("AUDIO", 1) == 1 ? true : false;
		AudioListener.volume = sAudioEnabled ? 1 : 0;
	}

	void Start ()
	{
		InvokeRepeating ("AddPowerUps", 0,5);
		InvokeRepeating ("AddEnemy", 0,5);
	}


	public static void ToggleAudio()
	{
		sAudioEnabled = ! sAudioEnabled;
	}

	void Update ()
	{
		if (!gGameStart)
		{
			// Before the round starts, this eases x toward CurPlayer * 10 (slot 2 goes to x = 20)
			// and holds the score at zero.
			transform.position = Vector3.Lerp (transform.position, new Vector3 (CurPlayer * 10, 0, transform.position.z), Time.deltaTime * 3);
			Score = 0;
		}

		if (gGameOver || gGamePaused || !gGameStart)
			return;

		Score += Time.deltaTime;
        CurTime += Time.deltaTime;
    }

    public static void AddGold()
    {
        Gold++;
        CurGold++;
		PlayerPrefs.SetInt ("GOLD", (int)Gold);
    }

	public static void AddReward()
    {
		Gold += 5;
		PlayerPrefs.SetInt ("GOLD", (int)Gold);
	}

	void AddEnemy()
	{
		// The enemy cap grows with score: 3 below 200, 4 from 200, and 5 from 400 on (450 / 200 =
		// 2 gives 5).
		if (gGameOver || gGamePaused || !gGameStart || Count >= 3 + Mathf.Clamp((int)Score / 200,0,2))
			return;
		Count++;
		// The exclusive upper bound widens every 40 points, so below 80 only Enemy[0] spawns, and
		// at 130 indexes 0 to 2 are possible.
		Instantiate (Enemy[Random.Range(0,Mathf.Clamp((int)Score/40,0,Enemy.Length))], (Vector2) PlaneController.player.transform.position + Vector2.up * 100, Quaternion.identity);
	}

	void AddPowerUps()
	{
		if (gGameOver || gGamePaused || !gGameStart || PCount >= 3)
			return;
		PCount++;
		Instantiate (PowerUps[Random.Range(0,PowerUps.Length)], (Vector2) PlaneController.player.transform.position + Vector2.up * 100, Quaternion.identity);
	}

    // Will be called after all regular rendering is done
    public void OnPostRender()
    {
		// The material is built once, with culling off, no depth writes and ZTest Always, so the
		// arrows draw over everything.
		if (!mat)
		{
			Shader shader = Shader.Find("Hidden/Internal-Colored");
			mat = new Material(shader);
			mat.hideFlags = HideFlags.HideAndDontSave;
			mat.SetInt("_Cull", (int)UnityEngine.Rendering.CullMode.Off);
			mat.SetInt("_ZWrite", 0);
			mat.SetInt("_ZTest", (int)UnityEngine.Rendering.CompareFunction.Always);
		}

        GameObject[] targets = GameObject.FindGameObjectsWithTag("PowerUps");
        for (int i = 0; i < targets.Length; i++)
        {
            Vector3 direction = targets[i].transform.position - transform.position;
            // Targets within about 12.2 units (sqrMagnitude 150) get no arrow.
            if (direction.sqrMagnitude <= 150)
                continue;
            // In LoadOrtho coordinates the screen spans 0 to 1, so an offset of length 1 / 2.3 ≈
            // 0.43 from the centre (0.5, 0.5) puts the arrow near the edge.
            direction = direction.normalized / 2.3f;

            GL.PushMatrix();
            GL.LoadOrtho();
            mat.SetPass(0);

            GL.Begin(GL.TRIANGLES);
            // Set drawing color. This is a GL immediate mode.
            GL.Color(Color.green);

            Vector3 normal = direction / 30;
            // The first vertex is the tip, pushed outward along normal, and the other two lie on
            // either side of it along the perpendicular (normal.y, -normal.x), so the triangle
            // points at the target.
            GL.Vertex3(.5f + normal.x + direction.x, .5f + normal.y + direction.y, 0.0f); // bottom left
            GL.Vertex3(.5f + normal.y + direction.x, .5f + -normal.x + direction.y, 0.0f); // Bottom right
            GL.Vertex3(.5f + -normal.y + direction.x, .5f + normal.x + direction.y, 0.0f); // Top
            GL.End();
            GL.PopMatrix();
        }
        targets = GameObject.FindGameObjectsWithTag("Enemy");
        for (int i = 0; i < targets.Length; i++)
        {
            Vector3 direction = targets[i].transform.position - transform.position;
            if (direction.sqrMagnitude <= 150 )
                continue;
            direction = direction.normalized / 2.3f;

            GL.PushMatrix();
            GL.LoadOrtho();
            mat.SetPass(0);

            GL.Begin(GL.TRIANGLES);
            // Set drawing color. This is a GL immediate mode.
            GL.Color(Color.red);

            Vector3 normal = direction / 30;
            GL.Vertex3(.5f + normal.x + direction.x, .5f + normal.y + direction.y, 0.0f); // bottom left
            GL.Vertex3(.5f + normal.y + direction.x, .5f + -normal.x + direction.y, 0.0f); // Bottom right
            GL.Vertex3(.5f + -normal.y + direction.x, .5f + normal.x + direction.y, 0.0f); // Top
            GL.End();
            GL.PopMatrix();
        }
    }
}
