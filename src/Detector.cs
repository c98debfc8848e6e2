/*
 * One trigger handler shared by cops, the player, coins and barrier pickups, which branches on
 * this object's tag and the other collider's tag and reports each outcome to GameManager.
 */
using UnityEngine;

public class Detector : MonoBehaviour 
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// A cop that touches another cop destroys itself and counts as exploded, but only while the
    /// game is running.
    /// </summary>
    void OnTriggerEnter2D(Collider2D collision)
    {
        // Check if a Cop triggered another Cop
        if(gameObject.tag == "Cop" && collision.tag == "Cop" && !GameManager.instance.gameEnded){
            Destroy(gameObject);
            GameManager.instance.CopExploded();


            // Destroy takes effect at the end of the frame, so the transform is still readable
            // here.
            Instantiate(GameManager.instance.explosion, gameObject.transform.position , Random.rotation);
        }

        if(gameObject.tag == "Player" && collision.tag == "Cop"){
            // With the barrier active the cop is destroyed instead of the player, and the game
            // continues.
            if(!GameManager.instance.barrierEnable)
            {
                Destroy(gameObject);
                Instantiate(GameManager.instance.explosion, gameObject.transform.position, Random.rotation);
                GameManager.instance.GameEnd();
            }
            else
            {
                Destroy(collision.gameObject);
                Instantiate(GameManager.instance.explosion, collision.gameObject.transform.position, Random.rotation);
            }

        }


        if (gameObject.tag == "Coin" && collision.tag == "Player")
        {
            Destroy(gameObject);
            GameManager.instance.CoinCollected(false);
        }

        if (gameObject.tag == "Barrier" && collision.tag == "Player")
        {
            Destroy(gameObject);
            GameManager.instance.BarrierCollected();
        }
    }
}
