/*
 * Shop icon that opens the shop only when clicked while the player stands in its trigger. The
 * first such click stores a PlayerPrefs flag so the tip stays hidden in later sessions.
 */
using UnityEngine;

public class ShopIconInMap : MonoBehaviour
{
    public GameObject Tip;
    private bool isPlayerOnShop;
    void Start()
    {
        // GetInt returns 0 for a missing key, so the tip shows until the first shop click.
        if(PlayerPrefs.GetInt("IsShowTipShop") == 1 && Tip != null)
        {
            Tip.SetActive(false);
        }
    }

    private void OnMouseDown()
    {
        // Clicks are ignored unless the player is inside the trigger.
        if (isPlayerOnShop)
        {
            if(Tip != null)
            {
                Tip.SetActive(false);
            }
            this.PostEvent(EventID.OnShowShopInMap);
            PlayerPrefs.SetInt("IsShowTipShop",1);
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        // Only a collider tagged exactly "Player" sets or clears the flag.
        if(other.gameObject.tag == "Player")
        {
            isPlayerOnShop = true;
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.gameObject.tag == "Player")
        {
            isPlayerOnShop = false;
        }
    }


}
