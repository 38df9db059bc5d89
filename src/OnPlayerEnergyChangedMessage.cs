/// <summary>
/// Payload pairing a PlayerController with a float energy amount.
/// </summary>
public struct OnPlayerEnergyChangedMessage
{
    public PlayerController controller;
    public float energyAmount;
}
