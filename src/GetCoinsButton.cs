/*
 * Offers a rewarded ad that pauses the match and pays out coins. While interactable is set, Update
 * copies the helper's readiness into the button and the six popup parts each frame, and pauses the
 * game while an ad is ready. ShowAd pauses the game, marks pausedByAdd and passes RewardUser as
 * the callback, which adds rewardCoinAmount to Score and shows the plus marker. Once the helper
 * reports it is no longer showing, Update unpauses the game and deactivates GetCoinsWindow.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class GetCoinsButton : MonoBehaviour
{
    public string zoneID;
    public bool interactable;

    Button _button;

    ControllerScript controller;
    /// <summary>
    /// Set only by ShowAd, so Update unpauses only a pause that an ad caused.
    /// </summary>
    bool pausedByAdd;

    public GameObject GetCoinsWindow, GetCoinsText, CloseAdsWindow, CloseAdsButtonText, WatchAdsWindow, WatchAdsButtonText; 

    public int rewardCoinAmount = 250;

    void Start()
    {

          _button = GetComponent<Button>();
        _button.interactable = false;
        controller = GameObject.Find("GameController").GetComponent<ControllerScript>();

    }

    void Update()
    {
        if (interactable)
        {
            _button.interactable = IsReady();
            GetCoinsWindow.GetComponent<Image>().enabled = _button.interactable;
            GetCoinsText.GetComponent<Text>().enabled = _button.interactable;
            CloseAdsWindow.GetComponent<Image>().enabled = _button.interactable;
            CloseAdsButtonText.GetComponent<Text>().enabled = _button.interactable;
            WatchAdsWindow.GetComponent<Image>().enabled = _button.interactable;
            WatchAdsButtonText.GetComponent<Text>().enabled = _button.interactable;

            if(_button.interactable)
                controller.Pause(true);
        }

        if (!UnityAdsHelper.isShowing && pausedByAdd)
        {
            pausedByAdd = false;
            controller.Pause(false);

            // Deactivating the window hides the popup; GameObject.Find can no longer locate it
            // afterwards.
            GameObject.Find("GetCoinsWindow").SetActive(false);
        }
    }

    bool IsReady()
    {
        return UnityAdsHelper.IsReady(zoneID);
    }

    public void ShowAd()
    {
        pausedByAdd = true;
        controller.Pause(true);
        UnityAdsHelper.ShowAd(zoneID, RewardUser);
    }

    void RewardUser()
    {

        GameObject.Find("GameController").GetComponent<ControllerScript>().AddScore(rewardCoinAmount);
        _button.interactable = false;
        controller.ShowPlus15Corotine();    
    }
}
