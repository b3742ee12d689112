using UnityEngine;

//holds a cost and effects for pickups
public class CoinCost : MonoBehaviour
{

    //how much it cost, can be positive for more money, negative for less money
    [SerializeField] int coinCost;

    //how long it lasts
    [SerializeField] float boostTime;

    //if it's a coin wall
    [SerializeField] bool coinWall;

    //how long is the slowdown time
    [SerializeField] float slowZone;

    //if it's a shield, this holds it
    [SerializeField] bool Shield;

    //if luck boost
    [SerializeField] float luckBoost;

    //if finish line
    [SerializeField] bool finishLine;



    //set the cost
    void SetCoinCost(int c)
    {

        //then change the value
        coinCost = c;

    }


    //quick access to our coin cost
    public int QueryCoinCost()
    {

        //return it
        return coinCost;

    }


    //quick access to our boost time
    public float QueryBoostTime()
    {

        //return it
        return boostTime;

    }


    //quick access shield check
    public bool QueryShield()
    {

        //return it
        return Shield;

    }


    //quick access coin wall check
    public bool QueryCoinWall()
    {

        //return it
        return coinWall;

    }


    //quick access to check slow zone power
    public float QuerySlowZone()
    {

        //return it
        return slowZone;

    }


    //quick access to check luckboost
    public float QueryLuckBoost()
    {

        //return it
        return luckBoost;

    }


    //quick access to check if finish line
    public bool QueryFinishLine()
    {

        //return it
        return finishLine;

    }

}
