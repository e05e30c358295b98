/*
 * Unknown is -1, so None is 0 and A1 is 1.
 */
namespace Lockout
{
	public enum LockoutLevel
	{
		Unknown = -1,
		None,
		A1,
		B1,
		B2,
		B3,
		C1,
		C2,
		D1,
		D2,
	}
}
