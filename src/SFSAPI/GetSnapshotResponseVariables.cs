/*
 * Gives each part of a snapshot response its own one-letter string key as a compile-time constant,
 * so all users of a key share one spelling.
 */
using UnityEngine;

namespace SFSAPI {
	public static class GetSnapshotResponseVariables {
		public const string header = "h";
	    public const string players = "p";
	    public const string shot = "s";
	    public const string explosions = "e";
	    public const string gameObjects = "o";
	    public const string destroyedGameObjects = "d";
        public const string gameObjectAbilities = "a";
        public const string gameObjectDamage = "i";
	    public const string attributesChanged = "x";
	}
}
