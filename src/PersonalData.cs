/// <summary>
/// Stores the player name, guild name and gender in PersonalData.bytes, one tag each. Reading
/// PlayerName while it is empty first saves "PLAYER" as the name.
/// </summary>
public class PersonalData
{
	private const string fileName = "PersonalData.bytes";

	private StringPersistentData playerName = new StringPersistentData(fileName, "PlayerName");

	private StringPersistentData guildName = new StringPersistentData(fileName, "GuildName");

	private IntPersistentData gender = new IntPersistentData(fileName, "Gender");

	public string PlayerName
	{
		get
		{
			// An unsaved name loads as string.Empty, so the first read writes the default and then
			// returns it.
			if (playerName.PersistentData.Equals(string.Empty))
			{
				playerName.PersistentData = "PLAYER";
			}
			return playerName.PersistentData;
		}
		set
		{
			playerName.PersistentData = value;
		}
	}

	public string GuildName
	{
		get
		{
			return guildName.PersistentData;
		}
		set
		{
			guildName.PersistentData = value;
		}
	}

	public int Gender
	{
		get
		{
			return gender.PersistentData;
		}
		set
		{
			gender.PersistentData = value;
		}
	}
}
