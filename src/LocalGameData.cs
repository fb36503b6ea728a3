/// <summary>
/// Holds one process-wide instance of each backend data model, created by static initializers and
/// shared with every caller through public static fields. These are the Game.Backend.DataModels
/// types, not the same-named global GeneralData, HeroData, PersonalData and RankingData classes.
/// The fields are assignable, so any code can swap an instance for all users.
/// </summary>
public static class LocalGameData
{
	public static Game.Backend.DataModels.MetaData MetaData = new Game.Backend.DataModels.MetaData();

	public static Game.Backend.DataModels.GeneralData GeneralData = new Game.Backend.DataModels.GeneralData();

	public static Game.Backend.DataModels.BlacksmithData BlacksmithData = new Game.Backend.DataModels.BlacksmithData();

	public static Game.Backend.DataModels.CaravanData CaravanData = new Game.Backend.DataModels.CaravanData();

	public static Game.Backend.DataModels.CurrencyData CurrencyData = new Game.Backend.DataModels.CurrencyData();

	public static Game.Backend.DataModels.DeckData DeckData = new Game.Backend.DataModels.DeckData();

	public static Game.Backend.DataModels.GameOptionsData GameOptionsData = new Game.Backend.DataModels.GameOptionsData();

	public static Game.Backend.DataModels.HeroData HeroData = new Game.Backend.DataModels.HeroData();

	public static Game.Backend.DataModels.PersonalData PersonalData = new Game.Backend.DataModels.PersonalData();

	public static Game.Backend.DataModels.RankingData RankingData = new Game.Backend.DataModels.RankingData();
}
