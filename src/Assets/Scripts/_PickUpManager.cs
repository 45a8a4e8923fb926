/*
 * Handles the player's trigger contacts. Recycle markers make PathManager recycle a piece, drawing
 * from a larger part of the pool as distance grows; every other contact goes to PowerUps, which
 * matches the tag. Coins add 1 or 2 and return after a second, obstacles end the run unless a
 * shield or speed-up is on, and magnet, double-coin, speed-up and shield pickups start effects
 * that a coroutine ends after a set time. Each effect's flag blocks a second pickup while the
 * effect lasts, though the pickup is still hidden.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class _PickUpManager : MonoBehaviour
{
    bool _DoubleCoin, _SpeedUp, _Shield, _Magnet;
    public GameObject shield;
    public string coinTag, speedUpTag, speedLessTag, obstacleTag, obstacleTag2, magnetTag, doubleCoinTag, shieldTag, haloTag, recycleTag;
    public GameObject follow;
    public float speedUpTime { get; set; }
    public float shieldTime { get; set; }
    public float coinDoublePickUp { get; set; }

    private void Awake()
    {
    }

    /// <summary>
    /// Reactivates a collected coin after one second and returns it to the local position stored in
    /// its Coin component, which it must have.
    /// </summary>
    IEnumerator Enable(GameObject activate)
    {
        yield return new WaitForSeconds(1);
        activate.SetActive(true);
        activate.transform.localPosition = activate.GetComponent<Coin>().origin;
        StopCoroutine("Enable");
    }
    void PowerUps(Collider other)
    {
        if (other.gameObject.CompareTag(coinTag))
        {

            if (_DoubleCoin)
            {
                _ScoreManager.Instance.CoinUpdate(2);
            }
            else
            {
                _ScoreManager.Instance.CoinUpdate(1);
                SoundManager.instance.PlayCoinSound();
            }
            other.gameObject.SetActive(false);
            // Hosted on _GameManager because coroutines on this object stop when it is
            // deactivated, as happens on an obstacle hit.
            _GameManager.Instance.StartCoroutine(Enable(other.gameObject));
        }
        else if (other.gameObject.CompareTag(obstacleTag) || other.gameObject.CompareTag(obstacleTag2))
        {


            // Contact with an obstacle is ignored while a shield or speed-up is active.
            if (!_Shield && !_SpeedUp)
            {
                _GameManager.Instance.WaitForRevive();
                SoundManager.instance.PlayFireSound();
                gameObject.SetActive(false);

            }

        }
        else if (other.gameObject.CompareTag(magnetTag))
        {
            // Enables the BoxCollider found on follow or its parents for 8 seconds.
            follow.GetComponentInParent<BoxCollider>().enabled = true;
            other.gameObject.SetActive(false);
            _GameManager.Instance.StartCoroutine(ResetMagnet(8));
        }
        else if (other.gameObject.CompareTag(doubleCoinTag))
        {
            // While doubling is on, another pickup is hidden without extending the 10 seconds.
            if (!_DoubleCoin)
            {
                print("Double Coin Pick Up");
                _DoubleCoin = true;
                _GameManager.Instance.StartCoroutine(ResetPickUpTime(10));
                
            }
            other.gameObject.SetActive(false);
        }
        else if (other.gameObject.CompareTag(speedUpTag))
        {
            if (!_SpeedUp)
            {
                print("Speed Up");
                _SpeedUp = true;
                GetComponent<PlayerMovement>().SpeedUp();
                StartCoroutine(ResetSpeedUpTime(5));
                
            }
            other.gameObject.SetActive(false);
        }
        else if (other.gameObject.CompareTag(shieldTag))
        {
            if (!_Shield)
            {
                print("Shield Active");
                shield.SetActive(true);
                _Shield = true;
                StartCoroutine(ResetShieldTime(5));
                
            }
            other.gameObject.SetActive(false);
        }
        else if(other.gameObject.CompareTag(haloTag))
        {
            StatsManager.instance.AddHalo();
            other.gameObject.SetActive(false);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        // Returns early so a recycle marker is never treated as a pickup.
        if (other.gameObject.CompareTag(recycleTag))
        {
            // Distance below 1000 draws pieces 1..7, below 2000 pieces 1..12, otherwise 1..24, so
            // the pool needs at least 25 entries.
            if (_ScoreManager.Instance.distance < 1000)
            {
                PathManager.instance.RecyclePath(8);
            }
            else if (_ScoreManager.Instance.distance < 2000)
            {
                PathManager.instance.RecyclePath(13);
            }
            else
            {
                PathManager.instance.RecyclePath(25);
            }
            return;
        }
        PowerUps(other);
    }


    IEnumerator ResetShieldTime(float timeToReset)
    {
        yield return new WaitForSeconds(timeToReset);

        _Shield = false;
        shield.SetActive(false);
        print("Shield Inactive");
        yield return null;

    }
    IEnumerator ResetMagnet(float timeToReset)
    {
        yield return new WaitForSeconds(timeToReset);

        follow.GetComponentInParent<BoxCollider>().enabled = false;
        StopCoroutine("ResetMagnet");
    }
    IEnumerator ResetSpeedUpTime(float timeToReset)
    {
        yield return new WaitForSeconds(timeToReset);
        GetComponent<PlayerMovement>().NormalSpeed();
        print("Speed Reset");
        _SpeedUp = false;
        yield return null;
    }
    IEnumerator ResetPickUpTime(float timeToReset)
    {
        
        yield return new WaitForSeconds(timeToReset);
        print("Time Reset");
        _DoubleCoin = false;
        yield return null;
    }
}
