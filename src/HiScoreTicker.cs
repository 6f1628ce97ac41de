/*
 * Creates one instance of TickerObject on the first LateUpdate and keeps it in pTicker; the other
 * callbacks do nothing.
 */
using UnityEngine;

public class HiScoreTicker : MonoBehaviour
{

    public GameObject TickerObject;
    private bool Initialised = false;


    private GameCenterR8 pGCManager;


    private GameObject pTicker;

    private bool GetScores = false;



    // Use this for initialization
    void Start()
    {

    }

    void Update()
    {

    }

    void LateUpdate()
    {
        if (!Initialised)
        {
            Initialised = true;

            pTicker = (GameObject)Instantiate(TickerObject);


        }



    }
}
