/// <summary>
/// Something a product cell can show and sell.
/// </summary>
public interface IProductItem
{
}
