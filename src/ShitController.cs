/*
 * Every object it touches is sorted by tag; each branch but Bounds swaps in the splash sprite and
 * the Inactive layer, and every branch recycles it after 0.2 s through Disappear. Recycled
 * instances are fully reset in OnEnable.
 */
using UnityEngine;
using System.Collections;

// --------
// This scripts controls all bullets that are shot out of the Slingshot
// The bullet can collide with a person, making them die
// Or with the ground, making them disappear after showing a splash
// --------
public class ShitController : MonoBehaviour {

    public float destroyDelay;

    public Rigidbody2D body;

    CircleCollider2D mShape;
    tk2dSprite mSprite;

    /// <summary>
    /// Only the first collision after each enable is handled; later contacts during the splash
    /// delay are ignored.
    /// </summary>
    bool mShouldCollide;
    
    GameManager mGameMgr;
    Animator mAnimator;

    GameObject _other;
    int _shitLayer;
    int _inactiveLayer;

    WaitForSeconds waitAndDestroy = new WaitForSeconds(0.2f);

    void Awake() {
        mGameMgr = GameObject.FindObjectOfType<GameManager>();
        mShape = gameObject.GetComponent<CircleCollider2D>();
        mSprite = transform.GetComponentInChildren<tk2dSprite>();

        _shitLayer = LayerMask.NameToLayer("Shit");
        _inactiveLayer = LayerMask.NameToLayer("Inactive");
    }

    /// <summary>
    /// Undoes what a hit left behind: splash sprite, Inactive layer and a kinematic body.
    /// </summary>
    void OnEnable() {
        mSprite.SetSprite("Shit");
        gameObject.layer = _shitLayer;

        mShouldCollide = true;

        mShape.isTrigger = false;
        body.isKinematic = false;
    }

    /// <summary>
    /// Leaving the screen removes the bullet only while a game is in progress.
    /// </summary>
    void OnBecameInvisible() {
        if(mGameMgr.isPlaying) {
            RemoveShit();
        }
    }	

    void OnCollisionEnter2D(Collision2D coll) {
        _other = coll.gameObject;
        if(mShouldCollide) {
            mShouldCollide = false;

            if(_other.CompareTag("Person")) {
                PeopleController person = _other.gameObject.GetComponent<PeopleController>();

                mSprite.SetSprite("ShitSplash");
                gameObject.layer = _inactiveLayer;

                // An already dead person still gets the splash but is not hit or scored again.
                if(!person.isDead) {
                    mGameMgr.HitPerson(person, coll.relativeVelocity, transform.position);
                }
                
                StartCoroutine(Disappear());
            } else if(_other.CompareTag("Cop")) {
                mGameMgr.HitCop();

                mSprite.SetSprite("ShitSplash");
                gameObject.layer = _inactiveLayer;
                
                StartCoroutine(Disappear());
            } else if(_other.CompareTag("World")) {
                // Making the body kinematic holds the splash where it landed before it is counted
                // as a miss.
                body.isKinematic = true;
                gameObject.layer = _inactiveLayer;
                mSprite.SetSprite("ShitSplash");

                mGameMgr.ShitMissed();

                StartCoroutine(Disappear());
            } else if(_other.CompareTag("Bounds")) {
                // Bounds keeps the normal sprite and layer and only waits before removal.
                StartCoroutine(Disappear());
            }
        }
    }

    public void SetRenderOrder(int z) {
        mSprite.SortingOrder = z;
    }

    public void RemoveShit() {
        gameObject.Recycle();
    }

    IEnumerator Disappear() {
        yield return waitAndDestroy;
        RemoveShit();
    }
}
