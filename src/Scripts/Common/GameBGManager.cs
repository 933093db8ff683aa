/*
 * Scrolls and wraps the background layers as the main camera moves sideways. Each frame the
 * camera's change in x moves the far and near layers by their own factors for parallax, while the
 * ground is only wrapped, never moved. A layer jumps by one width when its two-width span no
 * longer covers the 640-unit half-screen on the side the camera is moving toward.
 */
using UnityEngine;

public class GameBGManager : MonoBehaviour
{
	//遠景
	public GameObject farBackground;
	//近景
	public GameObject nearBackground;
	//地面
	public GameObject ground;
	public BoxCollider2D groundCollider;
	//遠景の幅
	protected float farBackgroundWidth;
	//近景の幅
	protected float nearBackgroundWidth;
	//地面の幅
	protected float groundWidth;
	protected float farBackgroundValue;
	protected float nearBackgroundValue;
	
	private static GameBGManager _instance;
	protected Vector3 _cameraOldPos = Vector3.zero;

	public float groundYPos { get; protected set; }

	public static GameBGManager I
	{
		get { return GetInstance(); }
	}
	
	private static GameBGManager GetInstance() 
	{
		GameObject go = GameObject.Find( "GameBGManager" );
		if( go != null ) 
		{
			_instance = go.GetComponent<GameBGManager>();
		} 
		else 
		{
			_instance = new GameObject( "GameBGManager" ).AddComponent<GameBGManager>();
		}
		return _instance;
	}

	protected virtual void Start()
	{
		_cameraOldPos = Camera.main.transform.position;
	}

	protected virtual void Update ()
	{
		Vector3 cameraPos = Camera.main.transform.position;
		
		// Storing the camera position each frame makes dif the movement since the last frame;
		// Start seeds it so the first frame does not jump.
		float dif = cameraPos.x - _cameraOldPos.x;
		_cameraOldPos = cameraPos;
		
		// Background
		Vector3 pos = farBackground.transform.position;
		pos.x += dif * farBackgroundValue;
		if( dif < 0.0f && pos.x > cameraPos.x - 640f )
		{
			pos.x -= farBackgroundWidth;
		}
		// Example: width 1000, layer x -900, camera x 1200 moving right gives -900 + 2000 = 1100 <
		// 1840, so the layer moves to x 100. At most one jump happens per frame.
		if( dif > 0.0f && pos.x + ( farBackgroundWidth * 2 ) < cameraPos.x + 640 )
		{
			pos.x += farBackgroundWidth;
		}
		farBackground.transform.position = pos;

		// Background Near
		pos = nearBackground.transform.position;
		pos.x += dif * nearBackgroundValue;
		if( dif < 0.0f && pos.x > cameraPos.x - 640f )
		{
			pos.x -= nearBackgroundWidth;
		}
		if( dif > 0.0f && pos.x + ( nearBackgroundWidth * 2 ) < cameraPos.x + 640 )
		{
			pos.x += nearBackgroundWidth;
		}
		nearBackground.transform.position = pos;
		
		// Ground
		pos = ground.transform.position;
		if( dif < 0.0f && pos.x > cameraPos.x - 640f )
		{
			pos.x -= groundWidth;
		}
		if( dif > 0.0f && pos.x + ( groundWidth * 2 ) < cameraPos.x + 640 )
		{
			pos.x += groundWidth;
		}
		ground.transform.position = pos;
	}
	
	protected void OnDestroy() 
	{
		_instance = null;
	}
}
