// The SuperRewards offer wall: <SuperRewards> of data.xml holds its <response> (offers, direct-pay providers). Offers are
// only listed; gold is credited by the offer's site once it is done, never by this call.
using System.Xml.Linq;

namespace WorldServer
{
    public static partial class Program
    {
        // POST superrewards/offers/ (uid) -> response
        [Route("superrewards/offers")]
        static Reply SuperRewardsOffers(Call call) => Reply.Xml(new XElement(world.Data.Element("SuperRewards").Element("response")));
    }
}
