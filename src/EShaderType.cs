/// <summary>
/// The shaders that ShaderWraper looks up by name.
/// </summary>
public enum EShaderType
{
	ToonyRegular,
	ToonyRegularTransparent,
	UnlitTransparent,
	SpritesDefault,
	CustomGrayScale,
}
