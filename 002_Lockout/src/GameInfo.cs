/*
 * Holds the current level as shared static state. Entering the lobby resets it to None. During
 * generation, it reads the active expedition's layout ID and maps that ID to a LockoutLevel. A
 * missing expedition or an unlisted ID gives Unknown.
 */
using GameData;

namespace Lockout
{
	public static class GameInfo
	{
		private static LockoutLevel currentLevel;

		public static LockoutLevel CurrentLevel => currentLevel;
		
		public static void OnLobbyEnter()
		{
			currentLevel = LockoutLevel.None;
		}

		public static void OnLevelGenerating()
		{
			// The null-conditional also gives null when no rundown manager exists, so that case
			// takes the same Unknown path as a missing expedition.
			ExpeditionInTierData expedition = RundownManager.Current?.m_activeExpedition;

			if (expedition == null)
			{
				currentLevel = LockoutLevel.Unknown;
				return;
			}

			switch (expedition.LevelLayoutData)
			{
				case 658160:
					currentLevel = LockoutLevel.A1;
					break;
				case 658161:
					currentLevel = LockoutLevel.B1;
					break;
				case 658163:
					currentLevel = LockoutLevel.B2;
					break;
				case 658166:
					currentLevel = LockoutLevel.B3;
					break;
				case 658172:
					currentLevel = LockoutLevel.C1;
					break;
				case 658169:
					currentLevel = LockoutLevel.C2;
					break;
				case 658173:
					currentLevel = LockoutLevel.D1;
					break;
				case 658175:
					currentLevel = LockoutLevel.D2;
					break;
				default:
					currentLevel = LockoutLevel.Unknown;
					break;
			}
		}
	}
}
