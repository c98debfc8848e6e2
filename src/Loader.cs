/*
 * In Awake, spawns each manager prefab only if its static instance is still null.
 */
using UnityEngine;

public class Loader : MonoBehaviour
{
    public GameObject gameManager;
    public GameObject purchaseManager;
    void Awake()
    {
        if(GameManager.instance == null)
        {
            Instantiate(gameManager);
        }

        if (PurchaseManager.instance == null)
        {
            Instantiate(purchaseManager);
        }

    }
}
