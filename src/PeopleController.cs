/*
 * Drives one walking person that follows a path, can throw a projectile at a target and, once hit,
 * falls along a scripted arc and spin before being recycled. Awake caches the scene managers and
 * child components, and OnEnable clears isDead so a reused instance starts alive. While alive,
 * Update reports its x position to the nest every frame. Kill sets isDead, which stops Update from
 * reporting and stops any pending ShootNow from firing, then runs Dying until fallSeconds have
 * passed.
 */
using UnityEngine;
using System.Collections;

public class PeopleController : MonoBehaviour {

    public string bulletName;

    public float speed;
    /// <summary>
    /// Length of the Dying loop in seconds; the person is recycled when it ends.
    /// </summary>
    public float fallSeconds;

    public float torqueMult;
    public float forceMult;

    float rotateBy;

    /// <summary>
    /// Added to fallBy.y each second; fallBy.y starts at 2 in Kill, so with -20 the upward speed
    /// reaches 0 after 0.1 s.
    /// </summary>
    public float fakeGravity;
    public float shootForce;

    public bool isFemale;

    /// <summary>
    /// World-space velocity in units per second, moved by Dying each frame.
    /// </summary>
    Vector3 fallBy = new Vector3();

    public GameObject shadow;
    public GameObject mouth;

    PolygonCollider2D mCollider;
    Rigidbody2D mBody;
    Animator mAnimator;
    PathFollowing mFollow;

    public bool isDead;

    Vector3 shootTgt;

    int _peopleLayer;
    int _inactiveLayer;

    /// <summary>
    /// Cached waits, so no new WaitForSeconds is created for each shot or fall.
    /// </summary>
    WaitForSeconds waitToShoot = new WaitForSeconds(0.3f);
    WaitForSeconds waitToFall = new WaitForSeconds(0.3f);

    ProjectileManager mProjectileMgr;
    PeopleManager mManager;
    GameManager mGameManager;
    AudioManager mSound;
    NestController mNest;

    void Awake () {
        mSound = GameObject.FindObjectOfType<AudioManager>();
        mProjectileMgr = GameObject.FindObjectOfType<ProjectileManager>();
        mManager = GameObject.FindObjectOfType<PeopleManager>();
        mNest = GameObject.FindObjectOfType<NestController>();
        mGameManager = GameObject.FindObjectOfType<GameManager>();
        mAnimator = transform.GetChild(0).GetComponent<Animator>();
        mBody = gameObject.GetComponent<Rigidbody2D>();
        mFollow = gameObject.GetComponent<PathFollowing>();
        mCollider = gameObject.GetComponent<PolygonCollider2D>();

        _peopleLayer = LayerMask.NameToLayer("People");
        _inactiveLayer = LayerMask.NameToLayer("Inactive");

        // Slow phones hide the mouth and shadow renderers; either can be unassigned, hence the
        // checks.
        if(mGameManager.isSlowPhone) {
            if(mouth) {
                mouth.renderer.enabled = false;
            }
            if(shadow) {
                shadow.renderer.enabled = false;
            }
        }
    }
	
    void OnEnable() {
        isDead = false;
        mBody.isKinematic = true;
        gameObject.layer = _peopleLayer;
    }

    void Update () {
        if(!isDead) {
            mNest.RegisterDistance(transform.position.x, this);
        }
    }

    /// <summary>
    /// Fires 0.3 s after the DoShoot trigger, and only if Kill did not happen meanwhile, at 75–100%
    /// of shootForce.
    /// </summary>
    IEnumerator ShootNow() {
        yield return waitToShoot;

        if(!isDead) {
            mSound.PlayThrow();
            mProjectileMgr.ShootBullet(transform.position, shootTgt, 
                                       Random.Range(0.75f, 1f) * shootForce, bulletName);
        }
    }
    
    IEnumerator RemovePerson() {
        yield return waitToFall;
        gameObject.Recycle(); 
    }

    /// <summary>
    /// Integrates fallBy by hand rather than through the rigidbody, which OnEnable leaves
    /// kinematic.
    /// </summary>
    IEnumerator Dying() {
        float elapsed = 0;

        while(elapsed < fallSeconds) {
            elapsed += Time.deltaTime;
            fallBy.y += fakeGravity * Time.deltaTime;
            transform.Translate(fallBy * Time.deltaTime, Space.World);
            transform.Rotate(0,0, rotateBy * Time.deltaTime, Space.World);
            yield return null;
        }

        gameObject.Recycle();
    }

    public void Kill(Vector2 hitForce, Vector3 pos, float relativeIntensity) {
        isDead = true;
        mFollow.isMoving = false;
        mAnimator.SetBool("DoFall",true);

        // Sideways speed follows the hit; hitForce.x 3 with forceMult 0.5 gives 1.5 units per
        // second.
        fallBy.Set(hitForce.x * forceMult, 2, 0);
        mManager.ShowSplatter(pos, hitForce);

        // Spins against the hit direction: the same numbers give -135 degrees per second.
        rotateBy = -hitForce.x * forceMult * 90f;

        StartCoroutine("Dying");
    }

    public void StartMoving() {
        mFollow.isMoving = true;
        mAnimator.SetBool("IsIdle", false);
    }

    public void StopMoving() {
        mFollow.isMoving = false;
        // Idle when dead or at x 0.2 or more, otherwise the step animation.
        mAnimator.SetBool(isDead || transform.position.x >= 0.2f ? "IsIdle" : "DoStep", true);
    }

    public void Celebrate() {
        mFollow.isMoving = false;
        mAnimator.SetTrigger("DoCelebrate");
    }

    /// <summary>
    /// Right-side people start near the path's end with negative speed and walk back toward its
    /// start; left-side people do the opposite.
    /// </summary>
    public void SetPath(Transform[] path, bool isRight) {
        mFollow.PutOnPath(path, isRight ? 0.99f: 0.01f);
        mFollow.speed = speed * (isRight ? -1f : 1f);

        mAnimator.SetBool("IsIdle", false);
    }

    /// <summary>
    /// Returns true only when a shot was started; a dead person neither animates nor throws.
    /// </summary>
    public bool StartShootAnim(Vector3 shootAt) {
        if(!isDead) {
            mAnimator.SetTrigger("DoShoot");
            shootTgt = shootAt;
            StartCoroutine("ShootNow");
            return true;
        }
        return false;
    }
}
