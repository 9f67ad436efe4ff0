/// <summary>
/// Marks a component that a player can take control of as a vehicle.
/// </summary>
public interface IVehicleControl
{
}
