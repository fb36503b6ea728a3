/// <summary>
/// One group of cards sharing a card ID: the ID and the list of its cards.
/// </summary>
public class GroupPair<TKey, TList>
{
    public TKey CardID { get; private set; }
    public TList CardsList { get; private set; }

    public GroupPair(TKey cardID, TList cardsList)
    {
        CardID = cardID;
        CardsList = cardsList;
    }
}
