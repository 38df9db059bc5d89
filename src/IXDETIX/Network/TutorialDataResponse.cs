using System;
using System.Collections.Generic;

namespace IXDETIX.Network
{
	/// <summary>
	/// The account's tutorials: where each stands, whether the sandbox and the training match are
	/// done, the game mode slot picked by default, the weapon the tutorial has the player buy and the
	/// control tutorials' settings.
	/// </summary>
	[Serializable]
	public class TutorialDataResponse : StaticDataResponse
	{
		public List<TutorialItem> tutorials;
		public bool sandboxCompleted;
		public bool trainingGameCompleted;
		public int defaultSelectGameMode;
		public EWeaponType buyWeaponType;
		public TutorialSettings tutorialSettings;
	}
}
