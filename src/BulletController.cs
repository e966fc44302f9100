/*
 * Pooled bullet that falls until it leaves the play area or strikes something. OnEnable resets the
 * layer and a one-shot collide flag on each reuse, so only the first collision counts. Bounds hits
 * and falling below y = -4 start RemoveBullet, which recycles the bullet after 0.2 s, and only
 * while the game is playing. Player hits pass the collision's relative velocity to
 * GameManager.HitPlayer.
 */
using UnityEngine;
using System.Collections;

public class BulletController : MonoBehaviour {
	
	private GameManager mGameMgr;
	
	private CircleCollider2D mShape;
	public Rigidbody2D mBody;
	private tk2dSprite mSprite;
	public float destroyDelay;
	
	private int _bulletLayer;
	private int _inactiveLayer;
	
	private bool mShouldCollide;
	private GameObject _other;

	/// <summary>
	/// Cached once and reused by every RemoveBullet call.
	/// </summary>
	private WaitForSeconds waitAndDestroy = new WaitForSeconds(0.2f);

	void Awake()
	{
		mGameMgr = GameObject.FindObjectOfType<GameManager>();
		mShape = gameObject.GetComponent<CircleCollider2D> ();
		mBody = gameObject.GetComponent<Rigidbody2D> ();
		mSprite = gameObject.GetComponentInChildren<tk2dSprite> ();
		
		_bulletLayer = LayerMask.NameToLayer("Bullets");
		_inactiveLayer = LayerMask.NameToLayer("Inactive");
	}

	void OnEnable()
	{
		gameObject.layer = _bulletLayer;
		mShouldCollide = true;
	}

	void Update()
	{
		if (transform.position.y < -4.0f)
		{
			StartCoroutine(RemoveBullet());
		}
	}

	void OnCollisionEnter2D(Collision2D coll)
	{
		_other = coll.gameObject;
		if (mShouldCollide)
		{
			// Cleared before handling, so later collisions are ignored until OnEnable runs again.
			mShouldCollide = false;
			
			if (_other.CompareTag("Bounds"))
			{
				StartCoroutine(RemoveBullet());
			}
			else if (_other.CompareTag("Player"))
			{
				mGameMgr.HitPlayer(coll.relativeVelocity);
			}
		}
	}

	public void SetRenderOrder(int z)
	{
		mSprite.SortingOrder = z;
	}
	
	public void SetSprite(string name)
	{
		mSprite.SetSprite(name);
	}
	
	IEnumerator RemoveBullet()
	{
		yield return waitAndDestroy;
		
		if (mGameMgr.isPlaying)
			gameObject.Recycle();
	}
}
