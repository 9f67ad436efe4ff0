// Stand-in for the outside library SimpleJSON: only the members the project calls, written from its callers.
namespace SimpleJSON
{
    public class JSONNode
    {
    }
}
