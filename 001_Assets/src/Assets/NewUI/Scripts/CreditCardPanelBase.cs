/*
 * Collects card details and then billing details in two steps, and submits a card charge for the
 * price point passed to Show. Show stores the price point, clears both error texts, hides the
 * address step and starts the country list load, whose callback fills the drop-down. The card-type
 * toggles set the card type. NextBtnOnClick checks the card fields before opening the address
 * step. BuyBtnOnClick repeats those checks, adds the address and country, shows the loading window
 * and submits. OnChargeResponse then hides the loading window and reports failure, or resets the
 * form and closes the payment window.
 */
using ValviVik.Teldevik.Api.Model;
using UnityEngine;
using UnityEngine.UI;
using ValviVik.Teldevik;
using System.Collections.Generic;

[AddComponentMenu("")]
public class CreditCardPanelBaseInternal : MonoBehaviour
{
	public Toggle		VisaTgl;
	public Toggle		MasterTgl;
	public Toggle		DiscoverTgl;
	public Toggle		AmexTgl;

	public InputField	CardNumberInput;
	public InputField	CvvInput;
	public InputField	ExpiryMonthInput;
	public InputField	ExpiryYearInput;
	public InputField	FirstNameInput;
	public InputField	LastNameInput;
	public Text			ErrorInfo;

	public GameObject	AddressPanelObj;
	public InputField	Line1Input;
	public InputField	Line2Input;
	public InputField	CityInput;
	public InputField	StateInput;
	public SWDropDownListBaseInternal	CountryDropDown;
	public InputField	ZipCodeInput;
	public Text			AddressErrorInfo;


	private ProductPricePoint		_pricePoint;
	/// <summary>
	/// Holds the type of whichever card toggle last turned on. Until one turns on, it keeps the
	/// enum's default value.
	/// </summary>
	private App.AppBootstrap.PaymentCardType		_cardType;
	/// <summary>
	/// Stays null until a non-empty country list arrives, so every Show before then requests the
	/// list again.
	/// </summary>
	private Countries				_countries;

	public void	Show(ProductPricePoint pricePoint)
	{
		_pricePoint = pricePoint;
		ErrorInfo.text = "";
		AddressErrorInfo.text = "";
		AddressPanelObj.SetActive(false);
		gameObject.SetActive(true);

		if(_countries == null)
		{
			//Load countries
			App.AppBootstrap.GetCountries (OnCountriesLoaded);
		}
	}

	public void	Hide()
	{
		gameObject.SetActive(false);
	}

	public void	VisaTglOnClick()
	{
		// Each toggle handler acts only when its toggle turns on, so turning a toggle off leaves
		// the last chosen type in place.
		if(VisaTgl.isOn)
		{
			_cardType = App.AppBootstrap.PaymentCardType.Visa;
		}
	}

	public void	MasterTglOnClick()
	{
		if(MasterTgl.isOn)
		{
			_cardType = App.AppBootstrap.PaymentCardType.MasterCard;
		}
	}

	public void	DiscoverTglOnClick()
	{
		if(DiscoverTgl.isOn)
		{
			_cardType = App.AppBootstrap.PaymentCardType.Discover;
		}
	}

	public void	AmexTglOnClick()
	{
		if(AmexTgl.isOn)
		{
			_cardType = App.AppBootstrap.PaymentCardType.Amex;
		}
	}

	public void	NextBtnOnClick()
	{
		ErrorInfo.text = "";
		// Spaces and dashes are removed before the check, so "1234 5678-9012" is checked as
		// "123456789012".
		string cardNumber = CardNumberInput.text.Replace(" ", "").Replace("-","");
		if(!App.ObjectSpawner.IsValidCardNumber(cardNumber))
		{
			ErrorInfo.text = "Please enter a valid credit or debit card number.";
			return;
		}
		string cvv = CvvInput.text;
		// The checks run in a fixed order: card number, CVV (bounds 1 and 99999), month (1 and
		// 12), year (2015 and 2100), first name, surname. The first failure shows its message and
		// stops, so only one error is visible at a time.
		if(!App.ObjectSpawner.IsIntInRange(cvv, 1, 99999))
		{
			ErrorInfo.text = "Please enter your CVV code.";
			return;
		}
		string month = ExpiryMonthInput.text;
		if(!App.ObjectSpawner.IsIntInRange(month, 1, 12))
		{
			ErrorInfo.text = "Invalid Month";
			return;
		}
		string year = ExpiryYearInput.text;
		if(!App.ObjectSpawner.IsIntInRange(year, 2015, 2100))
		{
			ErrorInfo.text = "Invalid Year";
			return;
		}
		string firstname = FirstNameInput.text.Trim();
		if(!App.ObjectSpawner.FillArray(firstname, 1))
		{
			ErrorInfo.text = "Please enter cardholder's first name.";
			return;
		}
		string surname = LastNameInput.text.Trim();
		if(!App.ObjectSpawner.FillArray(surname, 1))
		{
			ErrorInfo.text = "Please enter cardholder's surname.";
			return;
		}
		// Only a full pass hides the card step and reveals the address step.
		gameObject.SetActive(false);
		AddressPanelObj.SetActive(true);
	}

	public void	BackBtnOnClick()
	{
		gameObject.SetActive(false);
		UIManager.PaymentWin.AmountPanelObj.SetActive(true);
	}

	public void	AddressBackBtnOnClick()
	{
		gameObject.SetActive(true);
		AddressPanelObj.SetActive(false);
	}

	public void BuyBtnOnClick()
	{
		// The card fields are checked again at purchase. Failures here set both error texts so the
		// message can be seen from the address step.
		string cardNumber = CardNumberInput.text.Replace(" ", "").Replace("-","");
		if(!App.ObjectSpawner.IsValidCardNumber(cardNumber))
		{
			AddressErrorInfo.text = ErrorInfo.text = "Please enter a valid credit or debit card number.";
			return;
		}
		string cvv = CvvInput.text;
		if(!App.ObjectSpawner.IsIntInRange(cvv, 1, 99999))
		{
			AddressErrorInfo.text = ErrorInfo.text = "Please enter your CVV code.";
			return;
		}
		string month = ExpiryMonthInput.text;
		if(!App.ObjectSpawner.IsIntInRange(month, 1, 12))
		{
			AddressErrorInfo.text = ErrorInfo.text = "Invalid Month";
			return;
		}
		string year = ExpiryYearInput.text;
		if(!App.ObjectSpawner.IsIntInRange(year, 2015, 2100))
		{
			AddressErrorInfo.text = ErrorInfo.text = "Invalid Year";
			return;
		}
		string firstname = FirstNameInput.text.Trim();
		if(!App.ObjectSpawner.FillArray(firstname, 1))
		{
			AddressErrorInfo.text = ErrorInfo.text = "Please enter cardholder's first name.";
			return;
		}
		string surname = LastNameInput.text.Trim();
		if(!App.ObjectSpawner.FillArray(surname, 1))
		{
			AddressErrorInfo.text = ErrorInfo.text = "Please enter cardholder's surname.";
			return;
		}
		string line1 = Line1Input.text.Trim();
		if(!App.ObjectSpawner.FillArray(line1, 1))
		{
			AddressErrorInfo.text = "Please enter address line 1.";
			return;
		}
		string line2 = Line2Input.text.Trim();
		//Optional
		string city = CityInput.text.Trim();
		string state = StateInput.text.Trim();
		int countryID = 0;
		string countryCode = "";
		string zipCode = ZipCodeInput.text.Trim();
		//Get country ID and country code
		if(_countries != null && _countries.CountryList.Length > 0)
		{
			// A country is required only when a non-empty list has loaded. Otherwise countryCode
			// stays empty and the charge is sent without it. A SelectedId of 0 or less means
			// nothing was chosen.
			countryID = CountryDropDown.SelectedId;
			if(countryID <= 0)
			{
				AddressErrorInfo.text = "Please choose the country.";
				return;
			}
			// A linear search maps the chosen ID to its code. If no entry matches, countryCode
			// stays empty.
			for(int i = 0; i < _countries.CountryList.Length; i++)
			{
				if(countryID == _countries.CountryList[i].ID)
				{
					countryCode = _countries.CountryList[i].Code;
					break;
				}
			}
		}
		// The loading window stays up until OnChargeResponse hides it.
		LoadingWinBaseInternal.Instance.Show(true);
		App.AppBootstrap.ChargeCard(Session.AvatarID, _pricePoint.ID, 
			_pricePoint.ChannelID, _cardType, cardNumber, 
			int.Parse(month), int.Parse(year), cvv, firstname, surname ,line1, line2, 
			city, state, countryCode, zipCode, OnChargeResponse);
	}

	private void		OnCountriesLoaded(Countries countries)
	{
		if(countries != null)
		{
			if(countries.CountryList.Length > 0)
			{
				_countries = countries;
				// Builds an ID-to-name map for the drop-down. Dictionary.Add throws if two
				// countries share an ID.
				Dictionary<int, string> countryNames = new Dictionary<int, string>();
				for(int i = 0; i < countries.CountryList.Length; i++)
				{
					countryNames.Add(countries.CountryList[i].ID, countries.CountryList[i].Name);
				}
				CountryDropDown.Init(countryNames, 0);
			}
		}
	}

	private void OnChargeResponse(GenericResponse response)
	{
		LoadingWinBaseInternal.Instance.Hide();
		// A Code of 0 takes the failure path, and any other code is treated as success.
		if(response.Code == 0)
		{
			App.Analytics.CustomEvent("Credit Failed");
			InfoWinBaseInternal.Show("Unable to charge card; " + response.Message, "", "", null);
		}
		else
		{
			// Only the card fields and the card error are cleared. The address fields keep what
			// was typed.
			CardNumberInput.text = "";
			CvvInput.text = "";
			ExpiryMonthInput.text = "";
			ExpiryYearInput.text = "";
			FirstNameInput.text = "";
			LastNameInput.text = "";
			ErrorInfo.text = "";
			// BackBtnOnClick hides this panel and reopens the amount panel before the whole
			// payment window is hidden.
			BackBtnOnClick();
			UIManager.PaymentWin.Hide();

			App.Analytics.CustomEvent("Credit Success");

			// The balance refresh and the purchase analytics run only in the info window's
			// callback, using the price point stored by Show.
			InfoWinBaseInternal.Show(ValviVik.Teldevik.Utility.Translation.Get("PaymentReceived"), "", "", () => 
			{
				UIBaseInternal.RefreshBalance();
				App.Analytics.IapEvent(_pricePoint.Product, _pricePoint.PriceUSCents);
			});
		}
	}
}
