/// <summary>
/// Data about the player that is kept with the account.
/// </summary>
public interface IUserData
{
}
