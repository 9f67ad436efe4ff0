using System;
using UnityEngine;
using ValviVik.Teldevik.Api.Model;

namespace App
{
    internal static partial class AppBootstrap
    {
        internal static void GetCountries(Action<Countries> onCountries)
        {
            Request<Countries>("countries/", null, onCountries, e => onCountries(null));
        }

        /// <summary>
        /// The price points (gold amounts and prices) of a product.
        /// </summary>
        internal static void GetProductPricePoints(int productId, Action<ProductPricePoint[]> onPoints)
        {
            WWWForm form = new WWWForm();
            form.AddField("product", productId);
            Request<ProductPricePoint[]>("pricepoints/", form, onPoints, null);
        }

        /// <summary>
        /// The SuperRewards offer wall for an avatar (offers that pay gold, direct-pay providers); null when it can't be had.
        /// </summary>
        internal static void GetSuperRewardsOffers(uint avatarId, Action<ApiResponse> onOffers)
        {
            WWWForm form = new WWWForm();
            form.AddField("uid", avatarId.ToString());
            Request<ApiResponse>("superrewards/offers/", form, onOffers, e => onOffers(null));
        }

        /// <summary>
        /// Charges a card for a price point; the CVV is kept as typed (leading zeros count).
        /// </summary>
        internal static void ChargeCard(uint avatarId, int pricePointId, int channelId, PaymentCardType cardType, string cardNumber, int month, int year, string cvv,
            string firstName, string lastName, string line1, string line2, string city, string state, string countryCode, string zipCode, Action<GenericResponse> callback)
        {
            WWWForm form = new WWWForm();
            form.AddField("avatar", avatarId.ToString());
            form.AddField("pricepoint", pricePointId);
            form.AddField("channel", channelId);
            form.AddField("cardtype", (int)cardType);
            form.AddField("number", cardNumber);
            form.AddField("month", month);
            form.AddField("year", year);
            form.AddField("cvv", cvv);
            form.AddField("firstname", firstName);
            form.AddField("lastname", lastName);
            form.AddField("line1", line1);
            form.AddField("line2", line2 ?? "");
            form.AddField("city", city ?? "");
            form.AddField("state", state ?? "");
            form.AddField("country", countryCode ?? "");
            form.AddField("zip", zipCode ?? "");
            Request<GenericResponse>("billing/charge/", form, callback, e => callback(new GenericResponse { Code = 0, Message = e }));
        }

        /// <summary>
        /// Starts a PayPal payment for a price point; onUrl gets the PayPal page to open when the server accepts it.
        /// </summary>
        internal static void BeginPaypalTransaction(uint avatarId, int pricePointId, int channelId, Action<string> onUrl)
        {
            WWWForm form = new WWWForm();
            form.AddField("avatar", avatarId.ToString());
            form.AddField("pricepoint", pricePointId);
            form.AddField("channel", channelId);
            Request<GenericResponse>("billing/paypal/", form, r =>
            {
                if (r.Code == 1) onUrl(r.Message);
                else Debug.LogWarning("PayPal payment refused: " + r.Message);
            }, null);
        }
    }
}
