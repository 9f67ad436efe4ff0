/*
 * Runs the payment window with three tabs: direct purchase, alternatives, and free gold. Show
 * decides from platform checks which tabs are visible and which opens first, and on first use
 * fetches price points to build up to six package buttons. Package buttons report selection
 * through PriceSelected, which the card and PayPal handlers then read. The offer response is
 * loaded once through LoadSuperRewardsXML and shared with the alternatives and free gold panels,
 * with a loading flag passed along so a panel opened mid-load waits for the callback instead of
 * requesting again.
 */
using System.Collections.Generic;
using App;
using ValviVik.Teldevik.Utility;
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("")]
public class PaymentWinBaseInternal : MonoBehaviour
{
    public Button BuyDirectlyBtn;
    public Button AlternativesBtn;
    public Button FreeGoldBtn;
    public Text Title;
    public AlternativePaymentsPanelBaseInternal AlternativesPanel;
    public FreeGoldPanelBaseInternal FreeGoldPanel;
    public GameObject BuyDirectlyObj;
    public GameObject AmountPanelObj;
    public GridLayoutGroup AmountContentGridGroup;
    public RectTransform AmountContenRect;
    public CreditCardPanelBaseInternal CreditCardPanel;
    public GameObject OriginalAmountItemObj;

    /// <summary>
    /// Package buttons in display order; index 0 is selected automatically after they are built.
    /// </summary>
    private List<GoldAmountItemBaseInternal> _goldAmountItems = new List<GoldAmountItemBaseInternal>();
    /// <summary>
    /// True from the request until its callback runs; the tab handlers forward it to the panels.
    /// </summary>
    private bool _isLoadingSuperRewardsXML;
    private ProductPricePoint[] _pricePoints;
    private ProductPricePoint _selectedPricePoint;

    private ApiResponse _superRewardsXML;

    public void Show()
    {
        if (PlatformChecks.IsAllowedHost())
        {
            BuyDirectlyBtn.gameObject.SetActive(true);
            if (PlatformChecks.IsNotPacoGame())
            {
                AlternativesBtn.gameObject.SetActive(true);
                FreeGoldPanel.gameObject.SetActive(PlatformChecks.IsNotUngroundedHost());
            }

            BuyDirectlyBtnOnClick();

            // Price points are fetched only once per window; reopening reuses the built buttons.
            if (_pricePoints == null)
            {
                AppBootstrap.GetProductPricePoints(101, delegate(ProductPricePoint[] points)
                {
                    _pricePoints = points;
                    AmountPanelObj.SetActive(true);
                    CreditCardPanel.Hide();
                    // At most six packages are shown, even if more price points come back.
                    for (int pointsIndex = 0; pointsIndex < _pricePoints.Length && pointsIndex < 6; ++pointsIndex)
                    {
                        var itemObj = Instantiate(OriginalAmountItemObj);
                        itemObj.transform.SetParent(OriginalAmountItemObj.transform.parent, false);
                        var itemBase = itemObj.GetComponent<GoldAmountItemBaseInternal>();
                        itemBase.Init(_pricePoints[pointsIndex]);
                        _goldAmountItems.Add(itemBase);
                    }

                    _goldAmountItems[0].ButtOnClick();


                    // Rows are item count divided by column count plus one; e.g. 6 items in 3
                    // columns gives 6 / 3 + 1 = 3 rows of cell plus spacing height.
                    float height = (AmountContentGridGroup.cellSize.y + AmountContentGridGroup.spacing.y) * (_goldAmountItems.Count / AmountContentGridGroup.constraintCount + 1);
                    AmountContenRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
                });
            }
        }
        else if (PlatformChecks.IsNotPacoGame())
        {
            BuyDirectlyBtn.gameObject.SetActive(false);
            AlternativesBtn.gameObject.SetActive(false);
            FreeGoldPanel.gameObject.SetActive(PlatformChecks.IsNotUngroundedHost());
            if (!PlatformChecks.IsNotUngroundedHost())
            {
                Title.text = Translation.Get("PaymentNotSupport");
            }
        }
        else
        {
            BuyDirectlyBtn.gameObject.SetActive(false);
            AlternativesBtn.gameObject.SetActive(false);
            FreeGoldPanel.gameObject.SetActive(false);
            Title.text = Translation.Get("PaymentNotSupport");
        }

        // Applied after the host-specific setup, so it hides these buttons whatever that setup
        // chose.
        if (PlatformChecks.IsFeatureLocked())
        {
            AlternativesBtn.gameObject.SetActive(false);
            FreeGoldBtn.gameObject.SetActive(false);
        }

        gameObject.SetActive(true);
        // The free gold tab opens first only when the host is not allowed and both IsNotPacoGame
        // and IsNotUngroundedHost hold; otherwise the direct tab opens.
        if (PlatformChecks.IsAllowedHost()
            || (!PlatformChecks.IsNotPacoGame() || !PlatformChecks.IsNotUngroundedHost()))
        {
            BuyDirectlyBtnOnClick();
        }
        else
        {
            FreeGoldBtnOnClick();
        }
    }

    public void LoadSuperRewardsXML()
    {
        _isLoadingSuperRewardsXML = true;
        AppBootstrap.GetSuperRewardsOffers(Session.AvatarID, delegate(ApiResponse response)
        {
            // Cleared before the panels are shown, so they render rather than returning early as
            // still loading.
            _isLoadingSuperRewardsXML = false;
            _superRewardsXML = response;
            LoadingWinBaseInternal.Instance.Hide();
            // Only the panels currently active are refreshed; a hidden panel picks up the stored
            // response when its tab is next opened.
            if (response != null && FreeGoldPanel.gameObject.activeSelf)
            {
                FreeGoldPanel.Show(response, false);
            }
            if (response != null && AlternativesPanel.gameObject.activeSelf)
            {
                AlternativesPanel.Show(response, false);
            }
        });
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void PriceSelected(ProductPricePoint pricePoint)
    {
        // Kept for the card and PayPal handlers, which use whatever was last selected.
        _selectedPricePoint = pricePoint;
        for (int itemIndex = 0; itemIndex < _goldAmountItems.Count; ++itemIndex)
        {
            _goldAmountItems[itemIndex].UpdateSelectedBg(pricePoint);
        }
    }

    public void CreditCardBtnOnClick()
    {
        AmountPanelObj.SetActive(false);
        CreditCardPanel.Show(_selectedPricePoint);
    }

    public void PaypalBtnOnClick()
    {
        Analytics.LogClicksMicroPayments(_selectedPricePoint.Product + " (NewPayPal)", _selectedPricePoint.PriceUSCents);
        uint avatarID = Session.AvatarID;
        int pricePointId = _selectedPricePoint.ID;
        int id = _selectedPricePoint.ChannelID;
        // The transaction call supplies a URL, which is opened to continue the payment.
        AppBootstrap.BeginPaypalTransaction(avatarID, pricePointId, id, url => UIBaseInternal.OpenURL(url, false));
    }

    public void BuyDirectlyBtnOnClick()
    {
        LoadingWinBaseInternal.Instance.Hide();
        // Each tab handler disables its own button and enables the other two, so the open tab
        // cannot be clicked again.
        BuyDirectlyBtn.interactable = false;
        AlternativesBtn.interactable = true;
        FreeGoldBtn.interactable = true;
        BuyDirectlyObj.gameObject.SetActive(true);
        AlternativesPanel.Hide();
        FreeGoldPanel.Hide();
    }

    public void AlternativesBtnOnClick()
    {
        BuyDirectlyBtn.interactable = true;
        AlternativesBtn.interactable = false;
        FreeGoldBtn.interactable = true;
        BuyDirectlyObj.gameObject.SetActive(false);
        AlternativesPanel.Show(_superRewardsXML, _isLoadingSuperRewardsXML);
        FreeGoldPanel.Hide();
    }

    public void FreeGoldBtnOnClick()
    {
        BuyDirectlyBtn.interactable = true;
        AlternativesBtn.interactable = true;
        FreeGoldBtn.interactable = false;
        BuyDirectlyObj.gameObject.SetActive(false);
        AlternativesPanel.Hide();
        FreeGoldPanel.Show(_superRewardsXML, _isLoadingSuperRewardsXML);
    }

    public void HelpBtnOnClick()
    {
        UIManager.HelpWin.Show();
    }
}
