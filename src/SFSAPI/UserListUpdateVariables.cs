/*
 * Lists short string keys for user-list updates. Three keys name the added, removed and updated
 * groups, and the rest name per-user fields; "uid" and "mid" match PlayerSnapshotVariables.
 */
namespace SFSAPI {
	public static class UserListUpdateVariables {
		public const string AddedUsers = "au";
		public const string RemovedUsers = "ru";
		public const string UpdatedUsers = "uu";
		public const string UserId = "uid";
		public const string AccountId = "aid";
		public const string Nickname = "nn";
		public const string TeamId = "tid";
		public const string MapId = "mid";
		public const string WeaponId = "wid";
		public const string Level = "lvl";
		public const string HeroId = "hid";
		public const string SkinId = "sid";
		public const string IsPremium = "ip";
		public const string AvatarUrl = "au";
		public const string Country = "cc";
		public const string IsBot = "ib";
	}
}
