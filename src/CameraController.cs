using UnityEngine;

/// <summary>
/// Singleton on the camera's object. It centres the view on a tile and pans it while the cursor
/// sits at a screen edge.
/// </summary>
public class CameraController : MonoBehaviour
{
	public float moveSpeed = 10f;

	private static CameraController _instance;

	public static CameraController Instance
	{
		get
		{
			return _instance;
		}
	}

	public Camera Camera
	{
		get
		{
			return this.GetComponent<Camera>();
		}
	}

	// Use this for initialization
	void Start()
	{
		if (_instance != null)
		{
			Debug.Log("A camera controller already exists! I am exiting.");
			Destroy(this.gameObject);
			return;
		}

		CameraController._instance = this;
	}

	/// <summary>
	/// Tile centres sit on whole world coordinates, so the camera moves straight onto the tile.
	/// </summary>
	public void SetPosition(int x, int y)
	{
		this.transform.position = new Vector3(x, y, this.transform.position.z);
	}

	public void MoveLeft()
	{
		this.transform.position += new Vector3(-this.moveSpeed * Time.deltaTime, 0, 0);
	}

	public void MoveRight()
	{
		this.transform.position += new Vector3(this.moveSpeed * Time.deltaTime, 0, 0);
	}

	public void MoveUp()
	{
		this.transform.position += new Vector3(0, this.moveSpeed * Time.deltaTime, 0);
	}

	public void MoveDown()
	{
		this.transform.position += new Vector3(0, -this.moveSpeed * Time.deltaTime, 0);
	}
}
