/*
 * Builds and shows a scrollable list of offers from a loaded offer response, filtering out offers
 * whose text matches a fixed word list. Show either stores a response it is given or, when there
 * is none, asks the payment window to load one; that window's callback then calls Show again with
 * the response. Items are cloned from a template, stacked downward by their running total height,
 * and built only once per panel instance. Requirement text that mentions fraud or revocation is
 * replaced with a generic notice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App;
using ValviVik.Teldevik.Utility;
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("")]
public class FreeGoldPanelBaseInternal : MonoBehaviour
{
    public GameObject OriginalPaymentItemObj;
    public Scrollbar FreeGoldScrollbar;
    public RectTransform FreeGoldContentRect;

    /// <summary>
    /// Matched against lowercased title and description; " win " needs spaces on both sides, so it
    /// only catches the word in mid-text.
    /// </summary>
    private static readonly string[] Words = new[]
    {
        "casino",
        "gamble",
        "gambling",
        "jackpot",
        "lotto",
        "lotteries",
        "prize",
        "winner",
        " win ",
        "money",
        "work",
        " win!",
        "win.",
        "auction",
        "bids",
        "penny"

    };

    private ApiResponse _superRewardsXML;
    /// <summary>
    /// Stays null until the first build; once set, later Show calls reuse the existing items even
    /// if a newer response arrives.
    /// </summary>
    private List<PaymentItemBaseInternal> _offerItems;


    public void Show(ApiResponse superRewardsXML, bool isLoading)
    {
        if (superRewardsXML != null)
        {
            _superRewardsXML = superRewardsXML;
        }
        else
        {
            // With no response yet, leave early while a load is already under way, so a second
            // request is not started.
            LoadingWinBaseInternal.Instance.Show(false);
            if (isLoading)
            {
                return;
            }

            UIManager.PaymentWin.LoadSuperRewardsXML();
        }

        gameObject.SetActive(true);

        if (PlatformChecks.IsNotPacoGame())
        {
            if (PlatformChecks.IsNotUngroundedHost() && _offerItems == null && _superRewardsXML != null)
            {
                _offerItems = new List<PaymentItemBaseInternal>();
                var allOffers = _superRewardsXML.offers.offer;
                float currentHeight = 0;
                // When false, only offers whose offer_type is "free" are kept; when true, every
                // offer type passes this step.
                bool noFreeOffer = PlatformChecks.IsAllowedHost();
                int itemCount = 0;
                foreach (var tmpOffer in allOffers)
                {
                    if (!noFreeOffer)
                    {
                        if (tmpOffer.offer_type != "free")
                        {
                            continue;
                        }
                    }

                    if (OffendingOffers(tmpOffer))
                    {
                        continue;
                    }

                    var itemObj = Instantiate(OriginalPaymentItemObj);
                    itemObj.transform.SetParent(OriginalPaymentItemObj.transform.parent, false);
                    itemObj.transform.position = OriginalPaymentItemObj.transform.position;
                    var itemBase = itemObj.GetComponent<PaymentItemBaseInternal>();
                    float height = itemBase.Init(tmpOffer.image, "<b>" + tmpOffer.title + "</b>\n" + tmpOffer.description, OfferRequirements(tmpOffer.requirements),
                        tmpOffer.click_url, "Visit Offer:" + tmpOffer.payout_text,
                        tmpOffer.payout_text);
                    // Each clone starts at the template position and is shifted down by the summed
                    // heights of the items before it.
                    itemBase.MoveItem(currentHeight);
                    currentHeight = currentHeight + height;
                    _offerItems.Add(itemBase);
                    itemCount++;
                    // The check runs after adding, so up to 31 items are built.
                    if (itemCount > 30)
                    {
                        break;
                    }
                }

                // Sizes the scroll content to the summed item heights so the scrollbar covers the
                // whole list.
                FreeGoldContentRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, currentHeight);
            }
        }
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void HelpBtnOnClick()
    {
        UIBaseInternal.OpenURL(_superRewardsXML.@params.links.help, true);
    }

    static bool OffendingOffers(srxmlOffersOffer offer)
    {
        var titleLower = offer.title.ToLower(); 
        var descLower = offer.description.ToLower();


        // A title with "$" or one starting with "win" is rejected, e.g. "Win a phone" becomes "win
        // a phone" and matches.
        if (offer.title.Contains("$") || titleLower.StartsWith("win"))
        {
            return true;
        }
        if (Words.Any(word => titleLower.Contains(word) || descLower.Contains(word)))
        {
            return true;
        }


        return false;
    }

    static string OfferRequirements(string requirements)
    {
        // Lowercased only for matching; the original casing is returned when no keyword is found.
        string reqTmp = requirements.ToLower();

        if (reqTmp.Contains("fraud") || reqTmp.Contains("revoke"))
        {
            return "See site for full details of offer";
        }

        return requirements;
    }
}
