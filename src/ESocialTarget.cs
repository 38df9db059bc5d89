/// <summary>
/// A social network that SocialManager signs in to; SocialAll stands for every one and NA for none.
/// </summary>
public enum ESocialTarget
{
	NA = 0,
	Facebook = 1,
	Vkontakte = 2,
	GameCenter = 3,
	Odnoklassniki = 4,
	SocialAll = 5,
}
