/// <summary>
/// Two coach kinds; Passenger is 0, so an unset CoachType reads Passenger.
/// </summary>
public enum CoachType
{
	Passenger,
	Goods
}
