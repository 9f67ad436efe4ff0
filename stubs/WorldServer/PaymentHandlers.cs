// Payment look-ups: the countries of the card form and the price points of a product. Charging (billing/charge, billing/paypal)
// goes to Program.Billing, which answers unpaid.
using System.Linq;
using System.Xml.Linq;

namespace WorldServer
{
    public static partial class Program
    {
        // POST countries/ -> Countries (<Country id code name/>)
        [Route("countries")]
        static Reply Countries(Call call) => Reply.Xml(new XElement(world.Data.Element("Countries")));

        // POST pricepoints/ (product) -> ArrayOfProductPricePoint: the product's price points.
        [Route("pricepoints")]
        static Reply PricePoints(Call call) =>
            Reply.Xml(new XElement("ArrayOfProductPricePoint", world.Data.Elements("PricePoints")
                .Where(p => (int)p.Attribute("Product") == call.Int("product")).Elements("ProductPricePoint")));
    }
}
