/// <summary>
/// Reuses the base shot-ability behaviour and changes only which sound resources play on activation
/// and on the shot.
/// </summary>
public class HeadShotAbilityController : BaseShotAbilityController
{
    public HeadShotAbilityController(AbilityDataItem data, AbilityVisualDataScriptableObject visualData) : base(data, visualData) { }

    protected override string ActivateAbilitySFX => ResourcesStrings.sfx_TitaniumChuckActivate;

    protected override string ShootChuckAbilitySFX => ResourcesStrings.sfx_TitaniumChuckShot;
}
