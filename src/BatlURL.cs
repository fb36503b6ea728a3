/// <summary>
/// The game's store page and the gold price of a hero of each rarity, in one place.
/// </summary>
public static class BatlURL
{
    public static readonly string gameURL = "http://play.google.com/store/apps/details?id=com.example.cardgame";

    public static readonly int priceCommonHero = 100;
    public static readonly int priceRareHero = 250;
    public static readonly int priceUltraRareHero = 500;
    public static readonly int priceLegendaryHero = 1000;
}
