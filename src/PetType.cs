/// <summary>
/// Pet tiers, from the second digit of a pet id: 0 D, 1 C, 2 B, 3 A, 4 S. The name is also the
/// end of the tier icon's sprite name.
/// </summary>
public enum PetType
{
	D,
	C,
	B,
	A,
	S
}
