/*
 * Shows a panel of alternative payment providers taken from a loaded API response, and builds one
 * cloned payment item per provider the first time it opens. Given a response, Show keeps it. Given
 * null, Show hides the loading window and asks the payment window to load the response, and it
 * stops early when the call is already that reload. Items are stacked by adding up each item's
 * returned height, and the content rect is resized to the total so that scrolling covers every
 * item.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

[AddComponentMenu("")]
public class AlternativePaymentsPanelBaseInternal : MonoBehaviour
{
	public GameObject 			OriginalPaymentItemObj;
	public Scrollbar 			AlternativesScrollbar;
	public RectTransform 		AlternativesContentRect;

	private ApiResponse 				_superRewardsXML;
	private List<PaymentItemBaseInternal>	_alternativeItems;
	
	public void Show(ApiResponse superRewardsXML, bool isLoading)
	{
		if(superRewardsXML != null)
		{
			_superRewardsXML = superRewardsXML;
		}
		else
		{
			LoadingWinBaseInternal.Instance.Show(false);
			if(isLoading)
			{
				// Called again. DO not call another to loop
				return;
			}

			UIManager.PaymentWin.LoadSuperRewardsXML();
		}

		gameObject.SetActive(true);

		if(App.PlatformChecks.IsAllowedHost())
		{
			// Only in multiplayer mode
			if(_alternativeItems == null && _superRewardsXML != null)
			{
				// Initialise
				_alternativeItems = new List<PaymentItemBaseInternal>();
				srxmlDirectpayProvider[] providers = _superRewardsXML.directpay.providers;
				float yOffset = 0;
				foreach(srxmlDirectpayProvider provider in providers)
				{
					GameObject obj = Instantiate(OriginalPaymentItemObj) as GameObject;
					obj.transform.SetParent(OriginalPaymentItemObj.transform.parent, false);
					obj.transform.position = OriginalPaymentItemObj.transform.position;

					PaymentItemBaseInternal item = obj.GetComponent<PaymentItemBaseInternal>();
					// The price label is the local_text of the entry with the fewest points: with
					// entries of 500 and 100 points, the 100-point text is shown. First throws if
					// a provider has no price entries.
					float height = item.Init(provider.image, provider.description,
						provider.price_points.price.OrderBy(a => a.points).First().local_text, provider.pop_url, "Visit Provider","Buy Gold");
					item.MoveItem(yOffset);
					yOffset += height;
					_alternativeItems.Add(item);
				}

				AlternativesContentRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, yOffset);
			}
		}
	}

	public void						Hide()
	{
		gameObject.SetActive(false);
	}

	public void						HelpBtnOnClick()
	{
		UIBaseInternal.OpenURL(_superRewardsXML.@params.links.help, true, false);
	}
	
}
