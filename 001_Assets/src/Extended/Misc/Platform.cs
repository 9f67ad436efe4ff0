// Outside login platforms an account can be linked to or log in with.
public enum Platform
{
	None,
	Kongregate
}
