/*
 * Declares empty classes in the Player, Network, Client and Scene scripting namespaces. They have
 * no members, so they serve only as type names.
 */
namespace TeldeVik.Scripting.Player
{
    public class SInventory
    {
    }

    public class SInventoryItem
    {
    }

    public class SQuests
    {
    }

    public class SEconomy
    {
    }
}

namespace TeldeVik.Scripting.Network
{
    public class SWebService
    {
    }

    public class SWebResponse
    {
    }
}

namespace TeldeVik.Scripting.Client
{
    public class SChat
    {
    }
}

namespace TeldeVik.Scripting.Scene
{
    public class SScene
    {
    }
}
